/*
 * Shows one in-app store item's icon and how many of it the player owns. At start, the IAPItem's
 * product id is mapped both to a consumable type and to a sprite name, and the count label is
 * filled in. Later, the count is refreshed whenever an UpdateInventoryDisplayMessage names this
 * type or None on the system bus. Bomb counts come from CharacterState, and portal and extra-life
 * counts come from PlayerState.
 */
namespace Assets.Scripts.UI.Store
{
    using GarnoLin.Infinity.Utilities;
    using Inventory;
    using SIS;
    using Assets.Utilities.MessageBus;

    /// <summary>
    /// The required IAPItem is what Awake fetches and what Start reads the product id from.
    /// </summary>
    [UnityEngine.RequireComponent(typeof(IAPItem))]
    public class StoreVirtualItem : UnityEngine.MonoBehaviour 
    {
        private const string WarpIconName = "SinglePortal";
        private const string WarpPackIconName = "PortalPack 1";

        private const string BugBombIcon = "045 boom UI";
        private const string BugBombPackIcon = "046 boompack UI";

        private const string ExtraLifeIcon = "1Up";
        private const string ExtraLifePackIcon = "1UPPack";

        [UnityEngine.SerializeField]
        private tk2dSprite icon = null;

        [UnityEngine.SerializeField]
        private tk2dTextMesh inventoryDisplay = null;

        private IAPItem item = null;

        private ConsumableItemTypes myType;

        private void Awake()
        {
            // The component is cached in Awake so it is ready before Start reads productId.
            this.item = this.GetComponent<IAPItem>();
        }

        private void Start()
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, this.ProcessSystemMessages);
            // The receiver is registered before the first refresh, so no update message published
            // after Start is missed.
            this.SetIdentityHelper(this.item.productId);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, this.ProcessSystemMessages);
        }

        private void ProcessSystemMessages(Message msg)
        {
            if (msg is UpdateInventoryDisplayMessage)
            {
                var itemType = (msg as UpdateInventoryDisplayMessage).ItemType;

                // All types and my type, affect me
                if (itemType == this.myType || itemType == ConsumableItemTypes.None)
                {
                    this.UpdateInventoryDisplay();
                }
            }
        }

        private void SetIconHelper(string productID)
        {
            var iconName = string.Empty;

            // Product ids not listed here leave iconName unchanged.
            switch (productID) 
            {
                case "alien_portal":
                    iconName = WarpIconName;
                    break;
                case "alien_portal_pack":
                    iconName = WarpPackIconName;
                    break;
                case "bug_bomb":
                    iconName = BugBombIcon;
                    break;
                case "bug_bomb_pack":
                    iconName = BugBombPackIcon;
                    break;
                case "extra_life":
                    iconName = ExtraLifeIcon;
                    break;
                case "extra_life_pack":
                    iconName = ExtraLifePackIcon;
                    break;
            }

            this.icon.SetSprite(iconName);
        }

        private void SetIdentityHelper(string productID)
        {
            // myType must be set before UpdateInventoryDisplay, because the count lookup keys on
            // it.
            this.myType = this.GetItemType(productID);
            this.SetIconHelper(productID);
            this.UpdateInventoryDisplay();
        }

        /// <summary>
        /// The single and pack products share one type, for example "bug_bomb" and "bug_bomb_pack"
        /// both give Bomb, so both labels show the same count and refresh together.
        /// </summary>
        private ConsumableItemTypes GetItemType(string productID)
        {
            switch (productID)
            {
                case "alien_portal":
                case "alien_portal_pack":
                    return ConsumableItemTypes.Portal;
                case "bug_bomb":
                case "bug_bomb_pack":
                    return ConsumableItemTypes.Bomb;
                case "extra_life":
                case "extra_life_pack":
                    return ConsumableItemTypes.ExtraLife;
                default:
                    return ConsumableItemTypes.None;
            }
        }

        private void UpdateInventoryDisplay()
        {
            // For a product id with no matching type, the type is None and the label reads "-1".
            this.inventoryDisplay.text = GetInventoryCount(this.myType).ToString();
        }

        private int GetInventoryCount(ConsumableItemTypes itemType)
        {
            switch (itemType)
            {
                case ConsumableItemTypes.Bomb:
                    return CharacterState.Instance.BombCount;

                case ConsumableItemTypes.Portal:
                    return PlayerState.Instance.Portals;

                case ConsumableItemTypes.ExtraLife:
                    return PlayerState.Instance.ExtraLives;

                // The -1 value marks a type that has no inventory count.
                default:
                    return -1;
            }
        }
    }
}
