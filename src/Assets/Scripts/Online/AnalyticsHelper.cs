/*
 * Static wrappers that send fixed analytics event hits for coin pickups, portal use, deaths and
 * bomb use, and a screen hit named after each zone entered. Each event reports a value of 1.
 * Portal use passes false as the last flag, where the others pass true.
 */
namespace Assets.Scripts.Online
{
	using GoogleAnalytics;

	public static class AnalyticsHelper
	{

		public static void TrackCoinPickup()
		{
			Client.SendEventHit("Coin", "Acquisition", "Coin Acquired", 1, true);
		}

		public static void TrackPortalUse()
		{
			Client.SendEventHit("Portal", "Used", "Portal Used", 1 , false);
		}

		public static void TrackPlayerDeath()
		{
			Client.SendEventHit("Death", "Died", "Player Died", 1, true);
		}

		public static void TrackBombUse()
		{
			Client.SendEventHit("Bomb", "Used", "Bomb Used", 1, true);
		}

		public static void TrackZoneEntry(string zoneName)
		{
			Client.SendScreenHit(zoneName);
		}

	}

}
