// The online area's objects on the Splash scene: the ad start-up (the Splash is loaded once, so the
// ad networks are set up once). The singletons (PersistentGameServices, AdvertisementServices and
// the plug-ins' managers) make themselves when first used.
using Assets.Scripts.Online;

public static class SplashOnline
{
    public static void Build()
    {
        Make.Add<AdvertisementInitialization>(Make.Object("AdvertisementInitialization"));
    }
}
