/*
 * Runs the splash sequence. Awake makes the sprite transparent. Start fades it in and then
 * publishes SplashFadeInCompleteMessage. Update then waits a further delay in seconds before
 * fading out and loading MainMenu. Meanwhile, Update polls each frame for the "dn4" phrase as a
 * sign that translations are loaded; once it appears, or after localizationAttempts failed frames,
 * the Android daily notification is scheduled once. BeginFadeOut starts the exit directly,
 * bypassing the fired flag.
 */
using System;
using System.Collections;
using Assets.Utilities.MessageBus;
using Lean;
using UnityEngine;

/// <summary>
/// Splash screen controller. Please ignore the mess. 
/// </summary>
public class SplashScreenController : MonoBehaviour
{
    #region Constants (1) 

    /// <summary>
    /// This is counted in frames, not seconds. With 3, the notification is set up by the third
    /// Update even if no translation has loaded.
    /// </summary>
    private const int localizationAttempts = 3;
    
    #endregion Constants 

    #region Fields (10) 

    public ELANNotification dailyNotification;
    public string[] dailyMessages;

    public tk2dSprite     sprite;
    
    private bool  fadedIn;
    // Automatic text Translations just wouldn't work, took too long to figure out and I'm only using 3,
    // don't judge me.
    private int   localizationCounter;
    private bool  notificationsSetup;
    private float timer;
    private bool  fired;
    public  float fadeInTime  = 1f;
    public  float fadeOutTime = 1f;
    [SerializeField]
    private float delay       = 0.5f;

    #endregion Fields 


    private void Awake()
    {
        sprite = GetComponent<tk2dSprite>();
        var c = sprite.color;
        c.a = 0.0f;
        sprite.color = c;
    }

    /// <summary>
    /// Sets up the daily notification on Android.
    /// </summary>
	private void SetupNotification()
    {
        if (Application.platform == RuntimePlatform.Android && !Application.isEditor)
        {
            var msgIter = UnityEngine.Random.Range(0, dailyMessages.Length);
            // The stored key records that a notification was sent on an earlier run, so that one
            // is cancelled before a new one is sent.
            if (PlayerPrefs.HasKey("DailyNotification"))
            {
                dailyNotification.cancel();
            }

            dailyNotification.ID = 1;
            // The word key is still dn0 - dn4;
            // phrase is still the same
            var wordKey         = "dn" + msgIter;            
            // The key index matches the fallback array index. For example, index 2 uses key "dn2",
            // falling back to dailyMessages[2] if that phrase is missing.
            var phrase          = DynamicTranslator.GetLocalizedText(wordKey, dailyMessages[msgIter]);
            
            dailyNotification.message = phrase;
            dailyNotification.send();
            PlayerPrefs.SetInt("DailyNotification", 1);
        }
    }


    protected void Start()
    {
        StartCoroutine(SplashScreenEntrance());
    }


    private void Update()
	{
	    if (!notificationsSetup)
	    {
	        var phrase = LeanLocalization.GetTranslation("dn4");
	        if (phrase != null && phrase.Text != null)
	        {
	            notificationsSetup = true;
	            SetupNotification();
	        }
	        else
	        {
	            localizationCounter++;
	        }
	        if (localizationCounter >= localizationAttempts)
	        {
	            notificationsSetup = true;
	            SetupNotification();
	        }
	    }


	    if (fadedIn)
	    {
	        // The timer only starts counting after the fade-in. The fired flag keeps this branch
	        // from starting the exit coroutine more than once.
	        if (timer > delay && !fired)
	        {
	            fired = true;
	            StartCoroutine(SplashScreenExit());
	        }
	        else if(!fired)
	        {
	            timer += Time.deltaTime;
	        }
	    }
	}


    public IEnumerator SplashScreenEntrance()
    {
        yield return StartCoroutine(FadeIn());
        fadedIn = true;
		MessageBus.Instance.PublishMessage(new SplashFadeInCompleteMessage());
    }


    public void BeginFadeOut()
    {
        StartCoroutine(SplashScreenExit());
    }


    private IEnumerator SplashScreenExit()
    {
        yield return StartCoroutine(FadeOut());
        // Loading a new level replaces the current scene, which ends this object and its
        // coroutines.
        Application.LoadLevel("MainMenu");
    }


    public IEnumerator FadeIn()
    {
        float alpha = 0f;        

        // Alpha rises by deltaTime/fadeInTime each frame; for example, with fadeInTime 1 at 60 fps
        // this takes about 60 frames. The loop exits after alpha passes 1, so the last value
        // written is slightly above 1.
        while(alpha <= 1f)
        {
            Color c = sprite.color;
            alpha += 1f/fadeInTime*Time.deltaTime;
            c.a = alpha;
            sprite.color = c;
            yield return null;
        }
        yield return null;
    }


    public IEnumerator FadeOut()
    {
        float alpha = 1f;        

        // Mirrors FadeIn and stops after alpha first drops below 0.
        while(alpha >= 0f)
        {
            Color c = sprite.color;
            alpha -= 1f/fadeOutTime*Time.deltaTime;
            c.a = alpha;
            sprite.color = c;
            yield return null;
        }
        yield return null;
    }
}
