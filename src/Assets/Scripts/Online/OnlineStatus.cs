/*
 * Tracks whether a connection check is pending, succeeded or failed.
 */
namespace Assets.Scripts.Online
{
    public enum OnlineStatus
    {
        Checking,
        Online,
        Offline
    }
}
