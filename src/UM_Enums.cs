/// <summary>
/// Names leaderboard scope and time span, connection states and ad engines; the zero values are
/// FRIENDS and TODAY.
/// </summary>
public enum UM_CollectionType
{
    GLOBAL = 1,
    FRIENDS = 0
}

public enum UM_ConnectionState
{
    UNDEFINED,
    CONNECTING,
    CONNECTED,
    DISCONNECTED
}

public enum UM_IOSAdEngineOprions
{
    iAdAppNetwork,
    GoogleMobileAd
}

public enum UM_TimeSpan
{
    ALL_TIME = 2,
    WEEK = 1,
    TODAY = 0
}

public enum UM_WP8AdEngineOprions
{
    GoogleMobileAd
}
