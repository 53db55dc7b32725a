/*
 * Plays the inherited buttonClick clip as a UI sound through AudioHelper's shared instance.
 */
using UnityEngine;

public class MenuSFXManager : UISoundEffectManager
{
	[SerializeField]
	private Transform playLocation;

    public override void PlayButtonClickSFX()
    {
        AudioHelper.Instance.PlayUiSfx(buttonClick);
    }
}
