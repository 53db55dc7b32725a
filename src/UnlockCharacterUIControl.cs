/*
 * Fills and shows the unlock dialog for a character: a localized message, the price and the
 * character's photo sprite.
 */
using UnityEngine;
using System;
using Lean;

public class UnlockCharacterUIControl : MonoBehaviour {

	private const string UnlockMessage = "Unlock {0} for";
	private const string UnlockKey = "UnlockFor";

	[SerializeField]
	GameObject unlockCharacterUI;
	
	[SerializeField]
	tk2dTextMesh unlockCharacterUIMessageText;

	[SerializeField]
	tk2dTextMesh unlockCharacterUIPriceText;
	
	[SerializeField]
	tk2dSprite unlockCharacterUISprite;

	CharacterPotential.CharacterNameEnum characterName;
	
	public void ShowUnlockCharacterUI(CharacterPotential selectionCharacterPotential)
	{
		// Looks up the UnlockFor text, passing the English template as the second argument.
		// String.Format then puts the character's ShowName in its {0} placeholder.
		string unlockMessage = DynamicTranslator.GetLocalizedText(UnlockKey, UnlockMessage);
		unlockCharacterUIMessageText.text = String.Format(unlockMessage, selectionCharacterPotential.ShowName);
		unlockCharacterUIPriceText.text = selectionCharacterPotential.CharacterPrice.ToString();
		unlockCharacterUISprite.SetSprite(selectionCharacterPotential.CharacterPhotoName);
		unlockCharacterUI.SetActive(true);
	}
	
	public void CloseUnlockCharacterUI()
	{
		unlockCharacterUI.SetActive(false);
	}
}
