/*
 * Swaps the title screen for a loading overlay and then loads the next scene in the background.
 * OnTransitionStart destroys the title screen after 0.9 s; OnTransitionComplete spawns the overlay
 * at a tenth scale at this object's position and starts LoadLevel, which holds scene activation
 * until loading is nearly done, runs a garbage collection, then lets the scene activate.
 * SetNextScene or NextScene choose the scene, which defaults to CharacterSelect.
 */
using UnityEngine;
using System.Collections;
using Assets.Utilities.MessageBus;
using Assets.Scripts.UI.Overlays;
using Assets.Scripts.Online;

namespace Assets.Scripts.UI.MainMenu {
	public class PlayTransitionComplete : MonoBehaviour {
		public const string CreditsScene = "Credits";
		public const string MainMenu = "MainMenu";

		public GameObject LoadingOverlay;
        public GameObject TitleScreen;

		string sceneName= "CharacterSelect";
 
		public string NextScene {
			get {
				return sceneName;
			}
			set {
				sceneName = value;
			}

		}
 
		void OnTransitionStart() {
			Destroy(TitleScreen, .9f);
		}

		void OnTransitionComplete() {
			GameObject go = GameObject.Instantiate(LoadingOverlay);
			go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

			go.transform.position = gameObject.transform.position;
			StartCoroutine(LoadLevel());
		}
		
		private IEnumerator LoadLevel() {
			int progress = 0;
			Application.backgroundLoadingPriority = ThreadPriority.High;
			AsyncOperation async = Application.LoadLevelAsync(sceneName);
			async.allowSceneActivation = false;
		
			
			// With activation held back, progress stops at 0.9, so the loop ends once the cast
			// reaches 89 or more; progress is polled every 0.01 s.
			while( progress < 89)
			{
				progress = (int)(async.progress*100);
				yield return new WaitForSeconds(0.01f);
			}
			
			System.GC.Collect();
 
			async.allowSceneActivation = true;

		}

		public void SetNextScene(ScenesType.Scenes scene)
		{
			switch (scene) 
			{
			case ScenesType.Scenes.PLAY:
				sceneName = "Game";
				break;

			case ScenesType.Scenes.STORE:
				sceneName = "Store";
				break;
				
			case ScenesType.Scenes.RANK:
				sceneName = "Rank";
				break;
			case ScenesType.Scenes.CharacterSelect:
				sceneName = "CharacterSelect";
				break;

			default:
				sceneName = "CharacterSelect";
				break;

			}
		}
	}
}
