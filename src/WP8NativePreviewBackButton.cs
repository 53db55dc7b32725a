/*
 * Creates a persistent GameObject that remembers the scene loaded when it woke. In any other scene
 * it draws a green Back button near the top right that reloads that first scene.
 */
using UnityEngine;

public class WP8NativePreviewBackButton : WPNFeaturePreview {

	string initalSceneName = "scene";
	
	public static WP8NativePreviewBackButton Create () {
		GameObject setManager = new GameObject ("BackButton");
		return setManager.AddComponent<WP8NativePreviewBackButton> ();
	}
	
	void Awake() {
		DontDestroyOnLoad(gameObject);
		initalSceneName = Application.loadedLevelName;
	}
 
	void OnGUI()
	{
		float w = 120f; 
		// h is the button's left edge: at a screen width of 800 it is 800 - 144 = 656, so the
		// 120-wide button ends 24 pixels from the right.
		float h = Screen.width - w * 1.2f;
		float m = w * 0.2f;
		
		if(Application.loadedLevelName != initalSceneName) {
			
			Color tmp = GUI.color;

			GUI.color = Color.green;
			
			
			if(GUI.Button(new Rect(h,m,w, w * 0.4f), "Back" )) {
				Application.LoadLevel (initalSceneName);
			}
			
			GUI.color = tmp;
		}
	}
}
