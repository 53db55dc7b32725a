using UnityEngine;
using System.Collections;

/// <summary>
/// Alex's part in the intro cutscene: sparks fly from him while King Goo's lightning hits, and he
/// shrinks from his scene scale to shrunkScale of it over shrinkTime. A skipped cutscene leaves him
/// shrunk at once.
/// </summary>
public class AlexShrinkController : MonoBehaviour {
    [SerializeField]
    private GameObject sparks;

    [SerializeField]
    private float shrunkScale = 0.25f;

    [SerializeField]
    private float shrinkTime = 2f;

    private Vector3 fullScale;

    private void Awake() {
        fullScale = transform.localScale;
    }

    public void ActivateSparks() {
        sparks.SetActive(true);
    }

    public void DeactivateSparks() {
        sparks.SetActive(false);
    }

    public void StartShrinking() {
        StartCoroutine(Shrink());
    }

    public void SkipToEndOfAnimation() {
        StopAllCoroutines();
        transform.localScale = fullScale * shrunkScale;
    }

    private IEnumerator Shrink() {
        float timer = 0f;

        while (timer < shrinkTime) {
            timer += Time.deltaTime;
            transform.localScale = fullScale * Mathf.Lerp(1f, shrunkScale, timer / shrinkTime);
            yield return null;
        }
    }
}
