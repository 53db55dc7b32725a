using UnityEngine;
using System.Collections;

/// <summary>
/// Zooms the camera in by moving it forwards over zoomTime. The camera's wander is stopped while it
/// moves, and the receiver is told OnZoomInComplete when the zoom has ended.
/// </summary>
public class CameraZoom : MonoBehaviour {
    [SerializeField]
    private Vector3 zoomDistance = new Vector3(0f, 0f, 1f);

    [SerializeField]
    private float zoomTime = 1f;

    [SerializeField]
    private GameObject zoomReceiver;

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

        zoomReceiver.SendMessage("OnZoomInComplete");
    }
}
