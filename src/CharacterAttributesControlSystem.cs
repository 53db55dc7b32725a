/*
 * Fills the character select attribute panel from one CharacterPotential. LoadCharacterAttributes
 * records the character's key as the selected one and shows its name, price and description. It
 * then branches on CharacterState.CharacterLocked. An unlocked character shows its saved levels,
 * with upgrade buttons on and the unlock button disabled. A locked character shows its initial
 * levels, with the unlock button offered and upgrade buttons off. Both paths go through
 * InitializeEquipmentDisplay, which also copies the potential's max levels into CharacterState.
 */
using UnityEngine;

public class CharacterAttributesControlSystem : MonoBehaviour
{
    [SerializeField] CharactersNameAndPriceControl characterNameAndPriceControl;
    [SerializeField] EquipmentLevelCellAndPriceControl attackAttributeControl;
    [SerializeField] EquipmentLevelCellAndPriceControl playerHealthControl;
    [SerializeField] EquipmentLevelCellAndPriceControl atkSpeedAttributeControl;
    [SerializeField] UnlockButton unlockbutton;

    void InitializeEquipmentDisplay(int attackLevel, int playerHealthLevel, int atkSpeedLevel, CharacterPotential selectionPotential)
    {
        // The health row is backed by CharacterState's bomb fields: its max is stored as
        // MaxBombLevel here, and its current level comes from BombDamageLevel in
        // LoadCharacterAttributes.
        GarnoLin.Infinity.Utilities.CharacterState.Instance.MaxBombLevel=selectionPotential.PlayerHealth.MaxLevel;
        GarnoLin.Infinity.Utilities.CharacterState.Instance.MaxPowerLevel=selectionPotential.AttackDamage.MaxLevel ;
        GarnoLin.Infinity.Utilities.CharacterState.Instance.MaxSpeedLevel=selectionPotential.WeaponSpeed.MaxLevel  ;
        // Each row gets its current level and its cap. For example, level 2 with MaxLevel 5 shows
        // 2 of 5.
        attackAttributeControl.UpgradeLevelShow(attackLevel, selectionPotential.AttackDamage.MaxLevel);
        playerHealthControl.UpgradeLevelShow(playerHealthLevel, selectionPotential.PlayerHealth.MaxLevel);
        atkSpeedAttributeControl.UpgradeLevelShow(atkSpeedLevel, selectionPotential.WeaponSpeed.MaxLevel);
    }

    /// <summary>
    /// Used for locked characters, which show each attribute at its configured InitialLevel rather
    /// than a saved level.
    /// </summary>
    void InitializeEquipmentDisplay(CharacterPotential selectionPotential)
    {
        int attackLevel=selectionPotential.AttackDamage.InitialLevel;
        int playerHealthLevel=selectionPotential.PlayerHealth.InitialLevel;
        int atkSpeedLevel=selectionPotential.WeaponSpeed.InitialLevel;
        InitializeEquipmentDisplay(attackLevel, playerHealthLevel, atkSpeedLevel, selectionPotential);
    }

    public void LoadCharacterAttributes(CharacterPotential potential)
    {
        // The selected key is written before CharacterLocked and the saved levels are read from
        // CharacterState.
        GarnoLin.Infinity.Utilities.CharacterState.Instance.SelectedCharacterKey = potential.CharacterNamKey;
        characterNameAndPriceControl.UpdateCharacterInformation(potential.ShowName, potential.CharacterPrice, potential.Description);
        
        
        if (!GarnoLin.Infinity.Utilities.CharacterState.Instance.CharacterLocked)
        {
            attackAttributeControl.SetUpgradeButtonEnable = true;
            playerHealthControl.SetUpgradeButtonEnable = true;
            atkSpeedAttributeControl.SetUpgradeButtonEnable = true;            
            InitializeEquipmentDisplay(GarnoLin.Infinity.Utilities.CharacterState.Instance.WeaponPowerLevel,
                GarnoLin.Infinity.Utilities.CharacterState.Instance.BombDamageLevel,
                GarnoLin.Infinity.Utilities.CharacterState.Instance.WeaponSpeedLevel, potential);
            unlockbutton.SetButtonDisabled();
        }
        else
        {
            InitializeEquipmentDisplay(potential);
            // The potential is passed along so the unlock button has the character being offered.
            unlockbutton.SetButtonActive(potential);
            attackAttributeControl.SetUpgradeButtonEnable = false;
            playerHealthControl.SetUpgradeButtonEnable = false;
            atkSpeedAttributeControl.SetUpgradeButtonEnable = false;
        }
    }

}
