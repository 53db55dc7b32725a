/*
 * When a transition finishes, spawns a small loading overlay at this object's position and loads
 * in the background the scene chosen through SetBackScene. The new scene is activated only once
 * loading has nearly finished.
 */
using UnityEngine;
using System.Collections;
using Lean;

public class StoreTransitionComplete : MonoBehaviour 
{

	public GameObject LoadingOverlay;
	public GameObject TitleScreen;

	/// <summary>
	/// Static, so a choice made through SetBackScene carries over until this component runs. It
	/// starts as "MainMenu".
	/// </summary>
	private static string sceneName = "MainMenu";

	public static void SetBackScene(ScenesType.Scenes scene)
	{
		switch (scene)
		{
		case ScenesType.Scenes.MainMenu:
			sceneName = "MainMenu";
			break;
		case ScenesType.Scenes.CharacterSelect:
			sceneName = "CharacterSelect";
			break;
		// Any scene other than CharacterSelect sends the player back to MainMenu.
		default:
			sceneName = "MainMenu";
			break;
		}
	}

	public void OnTransitionComplete()
	{
		GameObject newOverlay = Instantiate(LoadingOverlay);
		newOverlay.transform.localScale = new Vector3(.1f,.1f,.1f);
		newOverlay.transform.position = this.gameObject.transform.position;

		StartCoroutine(LoadLevel());
	}
	
	public IEnumerator LoadLevel()
	{

		int progress = 0;
		Application.backgroundLoadingPriority = ThreadPriority.High;
		AsyncOperation async = Application.LoadLevelAsync(sceneName);
		// Holding activation keeps the current scene, with its loading overlay, shown until the
		// loop below lets the new scene in.
		async.allowSceneActivation = false;

		// While activation is held, Unity stops progress at 0.9, so this exits at 90. Progress is
		// polled every 0.4 seconds.
		while(progress < 89)
		{			
			progress = (int)(async.progress * 100);
			yield return new WaitForSeconds(.4f);
		}

		System.GC.Collect ();
		async.allowSceneActivation = true;
	}
}
