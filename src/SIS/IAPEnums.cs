/*
 * Names purchase platforms, product kinds, how remote product data is applied, and when purchases
 * are verified: on start, on purchase, both or never.
 */
namespace SIS
{
    public enum IAPPlatform
    {
        GooglePlay,
        iOSAppStore
    }

    public enum IAPType
    {
        consumable,
        nonConsumable,
        subscription,
        consumableVirtual,
        nonConsumableVirtual
    }

    public enum RemoteType
    {
        none,
        cached,
        overwrite
    }

    public enum VerificationType
    {
        none,
        onStart,
        onPurchase,
        both
    }
}
