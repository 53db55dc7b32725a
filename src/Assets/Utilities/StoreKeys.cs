/*
 * Holds fixed string ids for single items, item packs, coin bundles, ad removal, double coins and
 * restore, so every part of the game names an item the same way.
 */
using GarnoLin.Infinity.Utilities;

namespace Assets.Utilities
{
    /// <summary>
    /// A collection of store keys. These do not change and are used to move information from one part of the game to another.
    /// </summary>
    public static class StoreKeys
    {
        /// <summary>
        /// Unlike the other keys, this names the currency itself rather than a purchasable item.
        /// </summary>
        public const string CurrencyName = "Coins";
        public const string AlienPortal = "alien_portal";
        /// <summary>
        /// Each single item has its own pack key, so the two strings must stay distinct.
        /// </summary>
        public const string AlienPortalPack = "alien_portal_pack";
        public const string BugBomb = "bug_bomb";
        public const string BugBombPack = "bug_bomb_pack";
        public const string ExtraLife = "extra_life";
        public const string ExtraLifePack = "extra_life_pack";
        public const string SmallCoinPack = "small_coin_pack";
        public const string MediumCoinPack = "medium_coin_pack";
        public const string LargeCoinPack = "large_coin_pack";
        public const string HugeCoinPack = "huge_coin_pack";
        public const string NoAds = "eliminate_ads";
        public const string DoubleCoins = "double_coins";
        public const string Restore = "restore";
    }
}
