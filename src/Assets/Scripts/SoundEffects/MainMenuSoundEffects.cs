using UnityEngine;

namespace Assets.Scripts.SoundEffects
{
	/// <summary>
	/// The main menu's sound effects: the button click and panel effect of its base,
	/// and the exciting click of the play button.
	/// </summary>
	public class MainMenuSoundEffects : SoundEffectsBase
	{
		[SerializeField] private AudioClip excitingButtonClick;

		public static MainMenuSoundEffects Instance { get; private set; }

		void Awake()
		{
			Instance = this;
		}

		void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}

		public void PlayExcitingButtonClick()
		{
			AudioHelper.Instance.PlayUiSfx(excitingButtonClick);
		}
	}
}
