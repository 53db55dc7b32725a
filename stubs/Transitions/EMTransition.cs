// Stand-in for the EMTransition screen-transition component (a shader-driven fade): Play runs the
// transition forwards and PlayReverse backwards over duration seconds; progress goes from 0
// (screen clear) to 1 (screen covered) and the renderer's material keeps the colours it is given.
using UnityEngine;

public class EMTransition : MonoBehaviour
{
    public float duration = 1f;
    public float progress;
    private float direction;

    public void Play()
    {
        direction = 1f;
    }

    public void PlayReverse()
    {
        direction = -1f;
    }

    private void Update()
    {
        if (direction == 0f)
        {
            return;
        }
        progress = Mathf.Clamp01(progress + direction * Time.deltaTime / Mathf.Max(duration, 0.0001f));
        if (progress == 0f || progress == 1f)
        {
            direction = 0f;
        }
    }
}
