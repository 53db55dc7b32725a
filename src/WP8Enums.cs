/// <summary>
/// Names Windows Phone dialog results, purchase outcomes and product kinds.
/// </summary>
public enum WP8DialogResult
{
    YES,
    NO,
    RATED,
    REMIND,
    DECLINED
}

public enum WP8PurchaseCodes
{
    SUCCSES,
    CANCELED,
    ERROR,
    PURCHASED
}

public enum WP8PurchaseProductType
{
    Consumable,
    Durable
}
