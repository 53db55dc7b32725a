/*
 * When AutomaticallyPlay is set, every physics step snaps RotatingObject's local z angle to a new
 * random value between 30 and FreeAngleRange.
 */
using UnityEngine;

public class AntoniRotatingGun : MonoBehaviour {
    [Range(0, 180)]
    public float FreeAngleRange;
    public bool AutomaticallyPlay;
    public GameObject RotatingObject;
    float rotationAngle;
	void FixedUpdate () {
	    if (AutomaticallyPlay)
        {
            rotationAngle = Random.Range(30, FreeAngleRange);
            RotatingObject.transform.localRotation = Quaternion.Euler(0, 0, rotationAngle);
        }
	}
}
