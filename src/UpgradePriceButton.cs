/*
 * A menu button that offers an equipment upgrade. On click, if the wallet holds at least
 * CommodityPrices, it moves the placard near itself, writes the price, tags the placard's OkButton
 * with this Equipment and publishes a DragPopMessage. Separately, it listens for BuyMessage on the
 * system bus. When one names its Equipment and the money is spent, it levels that equipment up and
 * refreshes the level display.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;

public class UpgradePriceButton : MainMenuButton
{
    [SerializeField] private GameObject placard;
    [HideInInspector]
    public int CommodityPrices;
    public EquipmentTypes.VirtualEquipmentTypes Equipment;
    [SerializeField]
    private Vector3 panelposition = new Vector3(3.2f, 2.6f, -5.0f);

    private EquipmentLevelShow equipmentLevelShow;

    protected override void Start()
    {
        base.Start();
        MessageBus.Instance.AddReceiver(Assets.Utilities.MessageBus.Message.MessageType.SystemEvent, Buy);
        this.equipmentLevelShow = this.GetComponent<EquipmentLevelShow>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy(); 
        MessageBus.Instance.RemoveReceiver(Assets.Utilities.MessageBus.Message.MessageType.SystemEvent, Buy);
    }

    protected override void OnClick()
    {
        base.OnClick();
        // With too little money the click does nothing beyond the base behaviour.
        if(PlayerWallet.Instance.PlayerMoney >= CommodityPrices)
        {
            UpshowBuyTip();
        }
    }

    public void Buy(Message message)
    {
        if (message is BuyMessage)
        {
            var msg = message as BuyMessage;
            // Every upgrade button receives each BuyMessage, so only the one whose Equipment
            // matches acts on it.
            if (msg.EquipmentType == Equipment)
            {
                // The level rises only if SpendMoney reports the purchase went through.
                if (PlayerWallet.Instance.SpendMoney(CommodityPrices))
                {
                    EquipmentCommoditySystem.Instance.LevelUp(Equipment);
                    this.equipmentLevelShow.EquipmentLevelDisplay(EquipmentCommoditySystem.Instance.LevelShow(Equipment));
                }
            }
        }
    }

    private void UpshowBuyTip()
    {
        this.placard.transform.position = this.transform.position + this.panelposition;
        var priceText = this.placard.GetComponentInChildren<tk2dTextMesh>();
        // Example: a price of 250 shows "Buy for", a line break, then " 250 ?".
        priceText.text = string.Format("Buy for \n {0} ?", CommodityPrices);
        var okButton = this.placard.GetComponentInChildren<OkButton>();
        // The OkButton carries the equipment type, so its confirmation can name which button
        // should buy.
        okButton.EquipmentType = Equipment;
        var dragPopMessage = new DragPopMessage(this.gameObject, false);
        MessageBus.Instance.PublishMessage(dragPopMessage);
    }
}
