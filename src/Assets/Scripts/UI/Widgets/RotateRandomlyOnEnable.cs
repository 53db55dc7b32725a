/*
 * Each enable gives the object a fresh random z angle, by default between 0 and 360 degrees,
 * replacing any x and y tilt.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Widgets
{
    public class RotateRandomlyOnEnable : MonoBehaviour 
    {
        [SerializeField] private float minimum;
        [SerializeField] private float maximum = 360.0f;

        void OnEnable()
        {
            this.transform.localEulerAngles = new Vector3(0.0f,0.0f,UnityEngine.Random.Range(minimum,maximum));
        }
    }
}
