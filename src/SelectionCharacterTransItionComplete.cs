/*
 * Loads the next scene after the character select transition. SetBackScene picks the scene name,
 * which is Game until it is called. OnTransitionStart destroys the title screen after 0.9 seconds,
 * and OnTransitionComplete spawns a loading overlay and loads the scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using System;

public class SelectionCharacterTransItionComplete : MonoBehaviour {

	public GameObject LoadingOverlay;
	public GameObject TitleScreen;

	private string scene = "Game";
	
	public void SetBackScene(ScenesType.Scenes sceneType)
	{
		switch (sceneType) {
		case ScenesType.Scenes.PLAY:
			scene = "Game";
			break;
		case ScenesType.Scenes.STORE:
			scene = "Store";
			break;
		case ScenesType.Scenes.MainMenu:
			scene = "MainMenu";
			break;
		case ScenesType.Scenes.Tutorial:
			scene = "Tutorial";
			break;
		default:
			scene = "MainMenu";
			break;
		}
	}
	
	public void OnTransitionStart()
	{
		Destroy(TitleScreen,0.9f);
	}
	
	public void OnTransitionComplete()
	{
		GameObject loadSprite = Instantiate(LoadingOverlay);
		loadSprite.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
		loadSprite.transform.position = gameObject.transform.position;

		StartCoroutine(loadLevel());
	}
	
	IEnumerator loadLevel()
	{
		int progress = 0;
		Application.backgroundLoadingPriority =ThreadPriority.High;
		AsyncOperation async = Application.LoadLevelAsync(scene);
		async.allowSceneActivation = false;
		// With activation held off, Unity's load progress stops at 0.9, which becomes about 89 or
		// 90 here and ends the loop. The scene activates after the garbage collection.
		while(progress < 89)
		{
			progress = (int)(async.progress*100);
			yield return new WaitForSeconds(0.01f);
		}
		GC.Collect();
		async.allowSceneActivation = true;
	}

	
	
}
