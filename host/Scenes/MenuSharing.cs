// The sharing of a run's results, which the PLAY scene's builder places: the sharing manager with
// the panel that shows the screenshot.
using UnityEngine;

public static class MenuSharing
{
    /// <summary>The sharing manager on the UI camera, with the panel that shows the screenshot (its second child).
    /// The run's end captures the screen; the results' share button shares it.</summary>
    public static SharingManager Sharing(GameObject uiCamera)
    {
        var panel = Make.Prefab("ScreenshotPanel");
        Make.Object("Frame", panel);
        Make.Add<ScreenshotDisplay>(Make.Object("Picture", panel));
        Make.Add<MeshRenderer>(panel.transform.GetChild(1).gameObject);
        var manager = Make.Add<SharingManager>(Make.Object("SharingManager", uiCamera), new { uiCamera, referenceCamera = uiCamera.GetComponent<Camera>() ?? Make.Add<Camera>(uiCamera), screenshotPrefab = panel, imageWidth = 64, imageHeight = 96 });
        return manager;
    }
}
