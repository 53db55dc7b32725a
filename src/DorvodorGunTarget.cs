/*
 * Swings the object back and forth about z, reversing direction each time the accumulated sweep
 * reaches RotationRange.
 */
using UnityEngine;

public class DorvodorGunTarget : MonoBehaviour {
    [Range(0, 360)]
    public float RotationRange;
    public float RotationSpeed;
    public float rotationDirection =-1;
    public bool StartRotation = true;
    float rotationedAngle;
    Vector3 startAngle;

    void Start()
    {
        startAngle = new Vector3(0, 0, transform.rotation.z);
    }

	void FixedUpdate () {        
        // Counted without direction, so it only grows; RotationSpeed 90 at fixedDeltaTime 0.02
        // adds 1.8 per step, reversing a RotationRange of 90 after about 50 steps.
        rotationedAngle += RotationSpeed * Time.fixedDeltaTime;
        transform.Rotate(new Vector3(0, 0, RotationSpeed * Time.fixedDeltaTime * rotationDirection));
        if (rotationedAngle >= RotationRange)
        {
            if (rotationDirection < 0)
            {
                transform.Rotate(startAngle);
            }
            else
            {
                transform.Rotate(-startAngle);
            }

            rotationDirection = -rotationDirection;
            rotationedAngle = 0;
        }
    }
}
