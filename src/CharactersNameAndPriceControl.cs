/*
 * Writes a character's name, price and introduction into three tk2d text meshes. The price is
 * turned into text by concatenation, so 1500 shows as "1500".
 */
using UnityEngine;

public class CharactersNameAndPriceControl : MonoBehaviour
{
	[SerializeField] tk2dTextMesh charactersNameTM;
    [SerializeField] tk2dTextMesh characterPriceText;
    [SerializeField] tk2dTextMesh characterIntroduceText;

    public void UpdateCharacterInformation(string name, float price, string introduce)
    {
        charactersNameTM.text = name;
        characterPriceText.text = price+"";
        characterIntroduceText.text = introduce;        
    }
}
