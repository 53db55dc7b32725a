/*
 * Hands each successful purchase of the shop to the player, by its StoreKeys id: bombs, lives and
 * portals (one, or a pack's count) go to the stock and the shown inventory is updated, a coin pack
 * adds its coins, the premium items have their purchase status evaluated again, and every purchase
 * marks the progress to be saved. Each scene that sells places one beside its IAPManager.
 */
using UnityEngine;
using Assets.Scripts.Inventory;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.Utilities;

namespace SIS
{
    public class IAPListener : MonoBehaviour
    {
        private const int PackCount = 5;
        private const int SmallCoinPackCoins = 1000;
        private const int MediumCoinPackCoins = 3500;
        private const int LargeCoinPackCoins = 6500;
        private const int HugeCoinPackCoins = 15000;

        private void OnEnable()
        {
            IAPManager.purchaseSucceededEvent += HandleSuccessfulPurchase;
        }

        private void OnDisable()
        {
            IAPManager.purchaseSucceededEvent -= HandleSuccessfulPurchase;
        }

        private void HandleSuccessfulPurchase(string id)
        {
            switch (id)
            {
                case StoreKeys.BugBomb: GiveBombs(1); break;
                case StoreKeys.BugBombPack: GiveBombs(PackCount); break;
                case StoreKeys.ExtraLife: GiveLives(1); break;
                case StoreKeys.ExtraLifePack: GiveLives(PackCount); break;
                case StoreKeys.AlienPortal: GivePortals(1); break;
                case StoreKeys.AlienPortalPack: GivePortals(PackCount); break;
                case StoreKeys.SmallCoinPack: PlayerState.Instance.CoinsInBank += SmallCoinPackCoins; break;
                case StoreKeys.MediumCoinPack: PlayerState.Instance.CoinsInBank += MediumCoinPackCoins; break;
                case StoreKeys.LargeCoinPack: PlayerState.Instance.CoinsInBank += LargeCoinPackCoins; break;
                case StoreKeys.HugeCoinPack: PlayerState.Instance.CoinsInBank += HugeCoinPackCoins; break;
                case StoreKeys.NoAds:
                case StoreKeys.DoubleCoins:
                    MessageBus.Instance.PublishMessage(new ReEvaluatePurchaseStatusMessage());
                    break;
            }

            MessageBus.Instance.PublishMessage(new ProgressToSaveMessage());
        }

        private void GiveBombs(int count)
        {
            CharacterState.Instance.BombCount += count;
            MessageBus.Instance.PublishMessage(new UpdateInventoryDisplayMessage(ConsumableItemTypes.Bomb));
        }

        private void GiveLives(int count)
        {
            PlayerState.Instance.ExtraLives += count;
            MessageBus.Instance.PublishMessage(new UpdateInventoryDisplayMessage(ConsumableItemTypes.ExtraLife));
        }

        private void GivePortals(int count)
        {
            PlayerState.Instance.Portals += count;
            MessageBus.Instance.PublishMessage(new UpdateInventoryDisplayMessage(ConsumableItemTypes.Portal));
        }
    }
}
