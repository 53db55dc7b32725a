/*
 * On click, plays the button sound, locks the current character, sets its weapon speed, weapon
 * power and bomb damage levels to zero, adds 10000 money and sets the first-time-playing flag.
 */
using UnityEngine;
using Assets.Scripts.SoundEffects;
using GarnoLin.Infinity.Utilities;


namespace Assets.Scripts.UI.CharacterSelect{
public class CleanNowSelectCharacterDate : MonoBehaviour {
protected void OnClick()
{
		CharacterSelectSoundEffects.Instance.PlayButtonClick();
		CharacterState.Instance.CharacterLocked = true;
		CharacterState.Instance.WeaponSpeedLevel = 0;
		CharacterState.Instance.WeaponPowerLevel = 0;
		CharacterState.Instance.BombDamageLevel = 0;
		PlayerWallet.Instance.AddMoney(10000);
		SystemState.Instance.IsFirstTimePlaying = true;
	}
}
}
