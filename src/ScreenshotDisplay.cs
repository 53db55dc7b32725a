using UnityEngine;

/// <summary>
/// Shows the captured screenshot on the share panel: the image given goes onto the renderer's material.
/// </summary>
public class ScreenshotDisplay : MonoBehaviour
{
    public Texture2D Image
    {
        get { return GetComponent<Renderer>().material.mainTexture as Texture2D; }
        set { GetComponent<Renderer>().material.mainTexture = value; }
    }
}
