/*
 * Abstract base that lets subclasses play two inspector-assigned UI clips, a button click and a
 * panel intro/outro sound, through AudioHelper's UI effect player.
 */
using UnityEngine;

namespace Assets.Scripts.SoundEffects
{
	public abstract class SoundEffectsBase : MonoBehaviour
	{
		[SerializeField] private AudioClip buttonClick;
		[SerializeField] private AudioClip panelIntroOutro;
		
		public void PlayButtonClick()
		{
			AudioHelper.Instance.PlayUiSfx(buttonClick);
		}

        public void PlayPanelEffect()
        {
            AudioHelper.Instance.PlayUiSfx(panelIntroOutro);
        }

	}
}
