/*
 * Singleton that sets up two rewarded-video ad providers, Vungle and Unity Ads. It reports whether
 * each has an ad ready, plays ads, and publishes a message-bus notice when one ends. Instance
 * creates a persistent game object on first use, and Initialize subscribes to Vungle's events and
 * starts Unity Ads. PlayVungleAd publishes AdvertisementPlayMessage before showing. Both
 * providers' completion paths publish AdvertisementFinishedMessage.
 */
namespace Assets.Scripts.Online
{
	using Assets.Utilities.MessageBus;
	using UnityEngine;
	using UnityEngine.Advertisements;

	public class AdvertisementServices : MonoBehaviour
	{
		#region STATIC
		private const string GameObjectName = "Advertisement Services";
		private const string VungleAndroidID = "YOUR_VUNGLE_ANDROID_APP_ID";
		private const string VungleAppleID = "";
		private const string VungleWindowsID = "";
		private const string UnityAdsAndroidID = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
		private const string UnityAdsAppleID = "YOUR_UNITY_ADS_APPLE_GAME_ID";
		private const string RewardedVideoZone = "rewardedVideoZone";

		private static AdvertisementServices instance;

		/// <summary>
		/// Created on first access. Its object is kept across scene loads, so later scenes reach
		/// the same instance and its event handlers.
		/// </summary>
		public static AdvertisementServices Instance
		{
			get
			{
				if(instance == null)
				{
					instance = GenerateInstance();
				}
				return instance;
			}
		}

		private static AdvertisementServices GenerateInstance()
		{
			var servicesObject = new GameObject(GameObjectName);
			var newInstance = servicesObject.AddComponent<AdvertisementServices>();
			DontDestroyOnLoad(servicesObject);
			return newInstance;
		}
		#endregion

		#region INSPECTOR
		[SerializeField]
		private bool isDemo;
		#endregion
		public bool IsVungleAdReady
		{get; private set;}
		public bool IsUnityAdReady
		{
			get
			{
				// Queried live from Unity Ads for the rewarded zone rather than cached.
				return UnityEngine.Advertisements.Advertisement.IsReady(RewardedVideoZone);
			}
		}

		public void Initialize()
		{
			this.SetupVungleAds();
			this.SetupUnityAds();
		}
		
		private void SetupVungleAds()
		{
			Vungle.adPlayableEvent += this.AdPlayable;
			Vungle.onAdFinishedEvent += this.VungleAdFinished;
			Vungle.init(VungleAndroidID, string.Empty, string.Empty);
		}
		
		
		private void SetupUnityAds()
		{
			// Counters are seeded only when absent, so saved values survive restarts.
			// AdCountThreshold starts at 3, and ActCount is reset only when PlayedCounter is
			// missing.
			if(!PlayerPrefs.HasKey("AdCount"))
			{
				PlayerPrefs.SetInt("AdCount",0);
			}
			if(!PlayerPrefs.HasKey("AdCountThreshold"))
			{
				PlayerPrefs.SetInt("AdCountThreshold",3);
			}
			
			if(!PlayerPrefs.HasKey("PlayedCounter"))
			{
				PlayerPrefs.SetInt("PlayedCounter", 0);
				PlayerPrefs.SetInt("ActCount", 0);
			}
			// Unity Ads is initialised only on supported platforms with isDemo off, and is
			// otherwise left uninitialised.
			if (UnityEngine.Advertisements.Advertisement.isSupported && !this.isDemo) 
			{
				UnityEngine.Advertisements.Advertisement.allowPrecache = true;
				UnityEngine.Advertisements.Advertisement.Initialize(UnityAdsAndroidID, false);
			}
		}
		
		public void PlayVungleAd()
		{
			// Cleared before playing, so callers see no ready ad until Vungle reports a playable
			// one again.
			this.IsVungleAdReady = false;
			MessageBus.Instance.PublishMessage(new AdvertisementPlayMessage());
			Vungle.playAd(true, string.Empty, 6);
		}
		
		public void PlayUnityAd()
		{
			UnityEngine.Advertisements.Advertisement.Show(RewardedVideoZone, new ShowOptions
			    {
					pause = true,
			        resultCallback = (ShowResult result) => 
			        {
						// Skipped, finished and failed ads all publish the same message, which
						// carries no result, so listeners cannot tell a skip from a completion.
						if(result == ShowResult.Skipped || result == ShowResult.Finished || result == ShowResult.Failed)
							MessageBus.Instance.PublishMessage(new AdvertisementFinishedMessage());
						return;
					}
			    });
		}
		
		private void AdPlayable(bool isPlayable)
		{
			this.IsVungleAdReady = isPlayable;
		}
		
		private void VungleAdFinished(AdFinishedEventArgs result)
		{
			MessageBus.Instance.PublishMessage(new AdvertisementFinishedMessage());
		}
	}
}
