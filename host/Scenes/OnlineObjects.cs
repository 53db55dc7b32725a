// The online area's objects in scenes other areas build: the ad start-up on the Splash scene (loaded
// once, so the ad networks are set up once); the singletons (PersistentGameServices,
// AdvertisementServices and the plug-ins' managers) make themselves when first used.
using Assets.Scripts.Online;

public static class OnlineObjects
{
    public static void Splash()
    {
        Make.Add<AdvertisementInitialization>(Make.Object("AdvertisementInitialization"));
    }
}
