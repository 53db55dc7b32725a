/// <summary>
/// Names iOS purchase kinds, device idiom with -1 for undefined, social actions and events,
/// purchase results, and ad placement at top or bottom.
/// </summary>
public enum ISN_InAppType
{
    Consumable,
    NonConsumable
}

public enum ISN_InterfaceIdiom
{
    Phone = 0,
    Pad = 1,
    Undefined = -1
}

public enum ISN_SoomlaAction
{
    UPDATE_STATUS,
    UPDATE_STORY,
    UPLOAD_IMAGE,
    GET_CONTACTS,
    GET_FEED
}

public enum ISN_SoomlaEvent
{
    STARTED = 1,
    FINISHED = 2,
    CANCELLED = 3,
    FAILED = 4
}

public enum InAppPurchaseState
{
    Purchased,
    Failed,
    Deferred,
    Restored
}

public enum iAdGravity
{
    TOP,
    BOTTOM
}
