/*
 * Buys one level of a character attribute. The price held by the sibling ButtonStateControl is
 * spent from PlayerWallet, and the purchase goes ahead only if that succeeds. The matching
 * CharacterState level is then raised, its new value is shown, and an UpgradePurchasedMessage is
 * published; ButtonStateControl handles that message by re-checking affordability. A failed spend
 * publishes CharacterSceneMoneyNotEnoughMessage instead.
 */
using Assets.Scripts.SoundEffects;
using Assets.Utilities.MessageBus;
using UnityEngine;

public class AttributeUpgradeButton : MonoBehaviour
{    
    [SerializeField] EquipmentLevelCellAndPriceControl equipmentLevelCellAndPriceControl;    
    ButtonStateControl thisButtonStateControl;
    [SerializeField] EquipmentTypes.VirtualEquipmentTypes equipmentType;

    // Use this for initialization
    protected void Start()
    {        
        // The price spent in OnClick is read from this component, so the button's object must
        // carry a ButtonStateControl.
        thisButtonStateControl = transform.GetComponent<ButtonStateControl>();  
    }


    protected void OnClick()
    {
        if (PlayerWallet.Instance.SpendMoney(thisButtonStateControl.Price))
        {
            CharacterSelectSoundEffects.Instance.PlayPurchase();
            // Each case raises the level first and then passes the raised value to the display.
            // For example, WeaponSpeedLevel 2 becomes 3, and 3 is shown.
            switch(equipmentType)
            {
                case EquipmentTypes.VirtualEquipmentTypes.ShootSpeedPower: 
                    GarnoLin.Infinity.Utilities.CharacterState.Instance.WeaponSpeedLevel++;
                    equipmentLevelCellAndPriceControl.ShowNowUpgradeLevel(GarnoLin.Infinity.Utilities.CharacterState.Instance.WeaponSpeedLevel);
                    break;
                case EquipmentTypes.VirtualEquipmentTypes.AttackDamage:
                    GarnoLin.Infinity.Utilities.CharacterState.Instance.WeaponPowerLevel++;
                    equipmentLevelCellAndPriceControl.ShowNowUpgradeLevel(GarnoLin.Infinity.Utilities.CharacterState.Instance.WeaponPowerLevel);
                    break;
                case EquipmentTypes.VirtualEquipmentTypes.BombDamage: 
                    GarnoLin.Infinity.Utilities.CharacterState.Instance.BombDamageLevel++;
                    equipmentLevelCellAndPriceControl.ShowNowUpgradeLevel(GarnoLin.Infinity.Utilities.CharacterState.Instance.BombDamageLevel);
                    break;
                // Types without a case only log here; the money is already spent, and the purchase
                // message below is still published.
                default:
                    Debug.LogError("NOT ACCOUNTING FOR " + equipmentType + " IN UPGRADE PURCHASE");
                    break;
            }
            MessageBus.Instance.PublishMessage(new UpgradePurchasedMessage());
        }
        else
        {
            MessageBus.Instance.PublishMessage(new CharacterSceneMoneyNotEnoughMessage());
        }        
    }
}
