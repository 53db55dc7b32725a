using UnityEngine;
using System.Collections;

/// <summary>
/// Zooms the camera in by moving it forwards over zoomTime. The camera's wander is stopped, so that
/// it does not pull the camera back while it moves; the animation that asked for the zoom restores it.
/// </summary>
public class CameraZoom : MonoBehaviour {
    [SerializeField]
    private Vector3 zoomDistance = new Vector3(0f, 0f, 1f);

    [SerializeField]
    private float zoomTime = 1f;

    public void ZoomIn() {
        GetComponent<CameraWander>().enabled = false;
        StartCoroutine(ZoomForwards());
    }

    private IEnumerator ZoomForwards() {
        Vector3 from = transform.localPosition;
        Vector3 to = from + zoomDistance;
        float timer = 0f;

        while (timer < zoomTime) {
            timer += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(from, to, timer / zoomTime);
            yield return null;
        }
    }
}
