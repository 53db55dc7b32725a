/*
 * Turns the camera about its vertical axis with the player's steering direction, clamped to plus
 * or minus MaxAngle, and eases it back to zero once steering stops. A two-state machine switches
 * between following input and returning, and the whole update is skipped while CameraShake plays.
 */
using GarnoLin.Infinity.InGame.Player;
using Assets.Scripts.CameraBehaviours;
using UnityEngine;

public class CameraRotation : MonoBehaviour {
    public float Speed;
    public float MaxAngle;
    [SerializeField] private CameraShake cameraShake;
    private float currAngle;
    private enum CameraRotationState {Rotating,Back};
    private CameraRotationState cameraState;

	// Use this for initialization
	void Start () {
        currAngle = Mathf.DeltaAngle(0f, transform.eulerAngles.y);
	}
	
	// Update is called once per frame
	void Update () {
	    if (cameraShake.IsShaking) return;
	    switch (cameraState) {
	        case CameraRotationState.Rotating:
	            Rotating();
	            break;
	        case CameraRotationState.Back:
	            BackHelper();
	            break;
	    }
	}

    private void Rotating() {
        // Releasing input only switches state, and the return starts on the next frame. While the
        // camera returns, steering is ignored until the angle reaches zero.
        if (PlayerController.Instance.inputControls.Direction == 0)
            cameraState = CameraRotationState.Back;
        else
        {
            currAngle += PlayerController.Instance.inputControls.Direction*Speed*Time.deltaTime;
            // For example, Speed 40, Direction 1 and a 0.5 second frame add 20 to an angle of 0,
            // which a MaxAngle of 15 clamps to 15.
            currAngle = Mathf.Clamp(currAngle, -MaxAngle, MaxAngle);
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, currAngle, transform.eulerAngles.z);
        }
    }

    private void BackHelper() {
        if (currAngle == 0) cameraState = CameraRotationState.Rotating;
        else if (currAngle > 0) {
            // The return runs at 30 percent of Speed, so 40 gives 12 degrees per second. The zero
            // clamp stops overshoot, which the exact zero test relies on.
            currAngle -= Speed * 0.3f * Time.deltaTime;
            if (currAngle < 0) currAngle = 0;
        }
        else if (currAngle < 0) {
            currAngle += Speed * 0.3f * Time.deltaTime;
            if (currAngle > 0) currAngle = 0;
        }
        transform.rotation = Quaternion.Euler(transform.eulerAngles.x, currAngle, transform.eulerAngles.z);
    }
}
