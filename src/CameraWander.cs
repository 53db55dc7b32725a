using UnityEngine;

/// <summary>
/// Lets the camera drift slowly around the point it rests at while the menu is idle. The rest
/// point is taken each time the component is enabled, and the camera returns to it when disabled.
/// </summary>
public class CameraWander : MonoBehaviour {
    [SerializeField]
    private Vector2 wanderDistance = new Vector2(0.05f, 0.03f);

    [SerializeField]
    private Vector2 wanderPeriod = new Vector2(7f, 5f);

    private Vector3 restPosition;
    private float wanderTime;

    private void OnEnable() {
        restPosition = transform.localPosition;
        wanderTime = 0f;
    }

    private void OnDisable() {
        transform.localPosition = restPosition;
    }

    private void Update() {
        wanderTime += Time.deltaTime;

        Vector3 offset = new Vector3(Mathf.Sin(wanderTime * 2f * Mathf.PI / wanderPeriod.x) * wanderDistance.x,
                                     Mathf.Sin(wanderTime * 2f * Mathf.PI / wanderPeriod.y) * wanderDistance.y,
                                     0f);
        transform.localPosition = restPosition + offset;
    }
}
