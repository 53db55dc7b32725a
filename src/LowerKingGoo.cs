using UnityEngine;
using System.Collections;

/// <summary>
/// Lowers the King Goo marionette into the intro cutscene on its string and raises it out again.
/// It hangs raised where the scene places it; lowered is lowerDistance below that.
/// </summary>
public class LowerKingGoo : MonoBehaviour {
    [SerializeField]
    private float lowerDistance = 3f;

    [SerializeField]
    private float moveTime = 1.5f;

    private Vector3 raisedPosition;

    private void Awake() {
        raisedPosition = transform.localPosition;
    }

    public void StartLoweringKingGoo() {
        StopAllCoroutines();
        StartCoroutine(MoveTo(raisedPosition + Vector3.down * lowerDistance));
    }

    public void StartRaisingKingGoo() {
        StopAllCoroutines();
        StartCoroutine(MoveTo(raisedPosition));
    }

    private IEnumerator MoveTo(Vector3 target) {
        Vector3 from = transform.localPosition;
        float timer = 0f;

        while (timer < moveTime) {
            timer += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(from, target, timer / moveTime);
            yield return null;
        }
    }
}
