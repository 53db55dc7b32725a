using UnityEngine;
using System.Collections;

/// <summary>
/// Moves the intro cutscene's camera forwards along its rail, from where it stands to the rail's
/// end, over zoomTime; a skipped cutscene puts it at the rail's end at once.
/// </summary>
public class RailZoom : MonoBehaviour {
    [SerializeField]
    private Vector3 railEnd;

    [SerializeField]
    private float zoomTime = 2.5f;

    public void ZoomForwards() {
        StartCoroutine(MoveAlongRail());
    }

    public void SkipToZoomEnd() {
        StopAllCoroutines();
        transform.localPosition = railEnd;
    }

    private IEnumerator MoveAlongRail() {
        Vector3 railStart = transform.localPosition;
        float timer = 0f;

        while (timer < zoomTime) {
            timer += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(railStart, railEnd, timer / zoomTime);
            yield return null;
        }
    }
}
