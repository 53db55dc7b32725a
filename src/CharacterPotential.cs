/*
 * Holds inspector-set data for one selectable character: level bounds for health, weapon speed and
 * attack damage, a price, localisation fallbacks and a photo name. ShowName and Description look
 * up localised text through Lean.DynamicTranslator, keyed by the NameKey enum name, with the
 * inspector strings as fallbacks. In Start, NameKey is mapped to its string, CharacterState is
 * asked to initialise that character, and the string is kept as CharacterNamKey. CharacterNamKey
 * is null until Start runs.
 */
using UnityEngine;

public class CharacterPotential : MonoBehaviour
{    
    [System.Serializable]
    public struct Levels
    {
        public int MaxLevel;
        public int InitialLevel;
    }
    public Levels PlayerHealth;
    public Levels WeaponSpeed;
    public Levels AttackDamage;

    public enum CharacterNameEnum { Alex, Dorvodor, Adam, Alyssa, QueenAmy, Antoni, PrincessDove }
    [System.Serializable]
    public struct Name
    {
        public string FallbackName;
        public CharacterNameEnum NameKey;
    }
    public Name CharacterName;


    public int CharacterPrice;
    public string CharacterIntroduction;

    public string CharacterPhotoName;

    /// <summary>
    /// Set only in Start. CharacterSelectionControl compares it with the saved selected key to find
    /// the starting character.
    /// </summary>
    private string characterNamKey;
    
    public string CharacterNamKey 
    {
        get { return characterNamKey; }
    }
    
    public string ShowName
    {
        get
        {
            // The key is the enum member's name; FallbackName is passed as the default text.
            return Lean.DynamicTranslator.GetLocalizedText(CharacterName.NameKey.ToString(), CharacterName.FallbackName);
        }
    }

    public string Description
    {
        get
        {
            // For example, NameKey QueenAmy looks up "QueenAmyDesc", with CharacterIntroduction as
            // the fallback.
            string key = CharacterName.NameKey.ToString()+"Desc";
            return Lean.DynamicTranslator.GetLocalizedText(key, CharacterIntroduction);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Every case passes and stores the same string, which equals the enum member's name;
        // PrincessDove gives "PrincessDove".
        switch (CharacterName.NameKey)
        {
            case CharacterNameEnum.Alex:            GarnoLin.Infinity.Utilities.CharacterState.Instance.InitializeCharacter("Alex");
                                                    characterNamKey="Alex";
                                                    break;
            case CharacterNameEnum.Dorvodor:          GarnoLin.Infinity.Utilities.CharacterState.Instance.InitializeCharacter("Dorvodor");
                                                    characterNamKey="Dorvodor";
                                                    break;
            case CharacterNameEnum.Adam:            GarnoLin.Infinity.Utilities.CharacterState.Instance.InitializeCharacter("Adam");
                                                    characterNamKey="Adam";
                                                    break;
            case CharacterNameEnum.Alyssa:          GarnoLin.Infinity.Utilities.CharacterState.Instance.InitializeCharacter("Alyssa");
                                                    characterNamKey="Alyssa";
                                                    break;
            case CharacterNameEnum.QueenAmy:        GarnoLin.Infinity.Utilities.CharacterState.Instance.InitializeCharacter("QueenAmy");
                                                    characterNamKey="QueenAmy";
                                                    break;
            case CharacterNameEnum.Antoni:          GarnoLin.Infinity.Utilities.CharacterState.Instance.InitializeCharacter("Antoni");
                                                    characterNamKey="Antoni";
                                                    break;
            case CharacterNameEnum.PrincessDove:    GarnoLin.Infinity.Utilities.CharacterState.Instance.InitializeCharacter("PrincessDove");
                                                    characterNamKey="PrincessDove";
                                                    break;
        }
    }


}
