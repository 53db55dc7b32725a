/*
 * Spins the attached 2D Toolkit sprite at a steady rate set in turns per second.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class SpriteRotator : MonoBehaviour 
{
    tk2dSprite sprite;

    public float RotationsPerSecond = 1;

	// Use this for initialization
	public void Start () 
    {
        sprite = GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	public void Update () 
    {
        // Scaling by deltaTime ties speed to time, not frames: 1 turn per second at 60 fps is 6
        // degrees a frame.
        sprite.transform.Rotate(Vector3.back, 360 * RotationsPerSecond * Time.deltaTime);	
	}
}
