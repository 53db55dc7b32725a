/*
 * On CaptureScreenshotMessage, renders the reference camera at a fixed resolution into a texture,
 * encodes it as PNG, and writes the file on a background thread (outside the editor). On
 * ShareMessage, it shows that texture under the UI camera, waits at least `delay` seconds and
 * until the write finishes, passes the file to the Android share intent, then publishes
 * ScreenshotShowingMessage(false). isSharing blocks overlapping shares until a
 * ScreenshotShowingMessage(false) arrives, which also destroys the displayed picture. A capture
 * has to happen before a share, because the share uses the screenshot, filename and writer fields
 * the capture fills.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Threading;

public class SharingManager : MonoBehaviour {

    [SerializeField]
    private string shareMessage = "Awww, Geeez! Checkout my awesome GarnoLin: Infinity Score!";

	[SerializeField]
	private GameObject uiCamera;

	[SerializeField]
	private Camera referenceCamera;

	[SerializeField]
	private GameObject screenshotPrefab;

	[SerializeField]
	private float delay = 0.5f;

	[SerializeField]
	private int imageWidth = 2550; // 8.5 inches at 300 DPI

	[SerializeField]
	private int imageHeight = 3300; // 11 inches at 300 DPI

	[SerializeField]
	private Texture2D imageStub;

	[SerializeField]
	private Vector3 pictureLocation = new Vector3(0, 0, 0.5f);


	GameObject screenshotReference;


	bool isSharing;

	Texture2D screenshot;

	string filename;

	byte[] imagebytes;

	Thread writer;

	/// <summary>
	/// The name combines the size with a timestamp to the second, so two captures in the same
	/// second produce the same path.
	/// </summary>
	static string CraftScreenshotName(int width, int height) {
		string timestamp = System.DateTime.Now.ToString ("yyyy-MM-dd_HH-mm-ss");

		return string.Format ("{0}/screen_{1}x{2}_{3}.png", 
		                      Application.persistentDataPath, width, height, timestamp);
	}

	void Start() {
		Assets.Utilities.MessageBus.MessageBus.Instance.AddReceiver (Assets.Utilities.MessageBus.Message.MessageType.SystemEvent, ProcessSystemEvents);
	}

	void OnDestroy() {
		Assets.Utilities.MessageBus.MessageBus.Instance.RemoveReceiver (Assets.Utilities.MessageBus.Message.MessageType.SystemEvent, ProcessSystemEvents);
	}

	void ProcessSystemEvents(Assets.Utilities.MessageBus.Message msg) {
		if (msg is Assets.Utilities.MessageBus.ShareMessage) {
			if (!isSharing) {
				isSharing = true;

				ShowCapturedScreenshot(screenshot);
				StartCoroutine(Share());
			}


		}

		else if (msg is Assets.Utilities.MessageBus.CaptureScreenshotMessage) {
			StartCoroutine(TakeScreenshot());
		}

		else if (msg is Assets.Utilities.MessageBus.ScreenshotShowingMessage) {
			if (!(msg as Assets.Utilities.MessageBus.ScreenshotShowingMessage).Showing) {
				isSharing = false;

				if (screenshotReference != null) {
					Destroy(screenshotReference);
				}
			}
		}
	}
	


	IEnumerator TakeScreenshot() {
		// Waiting for the end of the frame lets rendering finish before pixels are read.
		yield return new WaitForEndOfFrame();

		RenderTexture rt = new RenderTexture(imageWidth, imageHeight, 24);
		Texture2D image = new Texture2D(imageWidth, imageHeight, TextureFormat.RGB24, false);

		// Rendering into rt gives the configured resolution regardless of the screen's size.
		referenceCamera.targetTexture = rt;
		referenceCamera.Render ();

		RenderTexture.active = rt;
		// ReadPixels copies from RenderTexture.active, so rt must be active here. Afterwards it is
		// reset to null and the camera target restored.
		image.ReadPixels (new Rect(0, 0, imageWidth, imageHeight), 0, 0);
		image.Apply ();

		referenceCamera.targetTexture = null;
		RenderTexture.active = null;
		// The image keeps its pixels after Apply, so rt can be destroyed.
		Destroy (rt);

		screenshot = image;

		filename = CraftScreenshotName (imageWidth, imageHeight);

		// Yielding moves PNG encoding to the next frame.
		yield return null;

		imagebytes = screenshot.EncodeToPNG ();

		if (!Application.isEditor) {
			yield return null;

			// The thread reads filename and imagebytes, so both are set before Start. In the
			// editor no file is written and writer stays unset.
			writer = new Thread(ThreadWriteBytes);
	        writer.Start();
		}
	}

	void ThreadWriteBytes() {
		File.WriteAllBytes (filename, imagebytes);
	}

	IEnumerator Share() {
		// realtimeSinceStartup ignores Time.timeScale, so the delay runs even when the game is
		// paused.
		float timestamp = Time.realtimeSinceStartup + delay;

		// Also waits for the screenshot's file to be written in full.
		while (Time.realtimeSinceStartup < timestamp || (writer != null && writer.IsAlive)) {
			yield return new WaitForEndOfFrame ();
		}

		ShareCapturedScreenshot(filename);
		Assets.Utilities.MessageBus.MessageBus.Instance.PublishMessage (new Assets.Utilities.MessageBus.ScreenshotShowingMessage (false));
	}

	void ShowCapturedScreenshot(Texture2D texture)
	{
		GameObject instance = GameObject.Instantiate(screenshotPrefab);
		instance.transform.parent = uiCamera.transform;
		instance.transform.localPosition = pictureLocation;

		// The ScreenshotDisplay must sit on the prefab's second child (index 1).
		ScreenshotDisplay display = instance.transform.GetChild(1).GetComponent<ScreenshotDisplay>();
		display.Image = texture;
		screenshotReference = instance;

		
		Assets.Utilities.MessageBus.MessageBus.Instance.PublishMessage (new Assets.Utilities.MessageBus.ScreenshotShowingMessage (true));
	}

	void ShareCapturedScreenshot(string destination) {
		if (!Application.isEditor) {
			// Sharing happens only outside the editor. It passes the path of the PNG written by
			// the background thread.
			Assets.Utilities.AndroidSharingUtilities.ShareScreenshotUsingIntent(destination, this.shareMessage);
		}
	}
}
