/*
 * Runs the intro cutscene on a timer. Each Update compares elapsed time with inspector thresholds
 * and fires each step once, guarded by its own flag. The steps drive the King Goo and Garno Lin
 * marionettes and the UI camera's zoom, then spawn the title menu and settings button with their
 * entrance animations. When CutsceneSkipFadeCompleteMessage arrives, all flags are forced true so
 * Update stops acting, the end state is applied at once, and MainMenuAssembledMessage follows
 * after skipTime.
 */
using UnityEngine;
using System.Collections;
using Assets.Utilities.MessageBus;
using Assets.Utilities;
using Assets.Scripts.UI.Overlays;

/// <summary>
/// Controls the elements of the intro cutscene.
/// </summary>
public class IntroCutsceneManager : MonoBehaviour {
    /// <summary>
    /// Timings are seconds since the first Update. With these defaults, sparks and lightning start
    /// at 2, shrinking at 5 and the zoom at 6; the lightning stops at 8, the goo rises and the menu
    /// flies in at 8.5, and cleanup runs at 9.
    /// </summary>
    [SerializeField]
    private float timeToStartFiringAtAlex = 2f;

    [SerializeField]
    private float timeToStopFiringAtAlex = 8f;

    [SerializeField]
    private float timeToRaiseKingGoo = 8.5f;

    [SerializeField]
    private float timeToShrinkAlex = 5f;

    [SerializeField]
    private float timeToZoomCamerain = 6f;

    [SerializeField]
    private float timeToFlyInTheMainMenu = 8.5f;

    [SerializeField]
    private float timeCutsceneDone = 9f;

    [SerializeField]
    private GameObject kingGooMarionette;

    [SerializeField]
    private GameObject garnoLinMarionette;

    [SerializeField]
    private GameObject titleMenuPrefab;

    [SerializeField]
    private GameObject settingsButtonPrefab;

    [SerializeField]
    private GameObject menuRoot;

    [SerializeField]
    private GameObject cutsceneWindow;

    [SerializeField]
    private GameObject lightningEffects;

    [SerializeField]
    private GameObject uiCamera;

    /// <summary>
    /// With no inspector value this stays 0, so lowering starts on the first frame.
    /// </summary>
    [SerializeField]
    private float timeToLowerKingGoo;

    [SerializeField]
    private float skipTime = 0.25f;

    /// <summary>
    /// Each flag marks one step as done so it runs at most once; the skip handler sets all of them.
    /// </summary>
    private bool kingGooLowered = false;
    private bool startLightningFire = false;
    private bool stopLightningFire = false;
    private bool kingGooRaised = false;
    private bool shrinkAlex = false;
    private bool cameraZoomed = false;
    private bool flyMainMenuIn = false;
    private bool cutsceneDone = false;
    private LowerKingGoo lowerKingGoo;
    private KingGooController kingGooController;
    private AlexShrinkController alexShrink;
    private RailZoom railZoom;
    private AudioSource audiosource;
    private float timer = 0f;

    private void Start() {
        lowerKingGoo = kingGooMarionette.GetComponent<LowerKingGoo>();
        kingGooController = kingGooMarionette.GetComponent<KingGooController>();
        alexShrink = garnoLinMarionette.GetComponent<AlexShrinkController>();

        railZoom = uiCamera.GetComponent<RailZoom>();

        audiosource = GetComponent<AudioSource>();

        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void OnDestroy() {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    /// <summary>
    /// Checks run in written order, not time order, so steps whose thresholds are crossed in the
    /// same frame fire in this order. The timer advances after the checks, so the first frame sees
    /// zero.
    /// </summary>
    private void Update() {
        if (timer >= timeToLowerKingGoo && !kingGooLowered) {
            kingGooLowered = true;            
            lowerKingGoo.StartLoweringKingGoo();
        }

        if (timer >= timeToStartFiringAtAlex && !startLightningFire) {
            alexShrink.ActivateSparks();
            startLightningFire = true;
            kingGooController.StartFiringLightning();
        }

        if (timer >= timeToStopFiringAtAlex && !stopLightningFire) {
            stopLightningFire = true;
            kingGooController.StopFiringLightning();
            alexShrink.DeactivateSparks();
        }

        if (timer >= timeToShrinkAlex && !shrinkAlex) {
            shrinkAlex = true;
            alexShrink.StartShrinking();
        }

        if (timer >= timeToZoomCamerain && !cameraZoomed) {
            cameraZoomed = true;
            railZoom.ZoomForwards();
        }

        if (timer >= timeToRaiseKingGoo && !kingGooRaised) {
            kingGooRaised = true;
            lowerKingGoo.StartRaisingKingGoo();
        }

        if (timer >= timeToFlyInTheMainMenu && !flyMainMenuIn) {
            flyMainMenuIn = true;
            // The menu is given a world position after parenting, and TransitionInDoneMessage is
            // sent only once its fly-in animation stops.
            GameObject go = Instantiate(titleMenuPrefab);
            go.transform.parent = menuRoot.transform;
            go.transform.position = new Vector3(0, 0.33f, 1.31f);

            Animation menuAnimation = go.GetComponent<Animation>();
            menuAnimation.Play("MainMenuFlyIn");

            Message flyInDone = new TransitionInDoneMessage(OverlayType.Main);

            StartCoroutine(NotifyFlyInDone(menuAnimation, flyInDone));

            GameObject settingsGo = Instantiate(settingsButtonPrefab);
            settingsGo.transform.parent = menuRoot.transform;
            settingsGo.transform.localPosition = Vector3.zero;

            Animation settingsAnimation = settingsGo.GetComponent<Animation>();
            settingsAnimation.Play("SettingsButtonEntrance");
        }

        if (timer >= timeCutsceneDone && !cutsceneDone) {
            cutsceneDone = true;

			// As the final step, sparks are switched off again before the King Goo marionette and
			// the cutscene window are destroyed and camera wandering begins.
			alexShrink.DeactivateSparks();

            Destroy(kingGooMarionette);
            Destroy(cutsceneWindow);
            uiCamera.GetComponent<CameraWander>().enabled = true;
        }

        timer += Time.deltaTime;
    }

    private void ProcessSystemEvents(Message msg) {
        if (msg is CutsceneSkipFadeCompleteMessage) {
            // A skip that ends after the menu flew in leaves that menu as it is.
            bool menuFlownIn = flyMainMenuIn;
            // Started before the teardown below; MainMenuAssembledMessage goes out skipTime
            // seconds later.
            StartCoroutine(SendDelayedFinishedMessage());

            if (audiosource.isPlaying) {
                audiosource.Stop();
            }

            // Marking every step done stops Update from replaying any of them after the skip.
            kingGooLowered = true;
            startLightningFire = true;
            stopLightningFire = true;
            shrinkAlex = true;
            cameraZoomed = true;
            kingGooRaised = true;
            flyMainMenuIn = true;
            cutsceneDone = true;


            Destroy(kingGooMarionette);
            lightningEffects.SetActive(false);
            alexShrink.DeactivateSparks();
            alexShrink.SkipToEndOfAnimation();
            railZoom.SkipToZoomEnd();

            if (!menuFlownIn) {
                GameObject go = Instantiate(titleMenuPrefab);
                go.transform.parent = menuRoot.transform;
                // A skip places the menu at a different world position from the timed fly-in.
                go.transform.position = new Vector3(0, -2.05f, 2.36f);

                Animation menuAnimation = go.GetComponent<Animation>();

                // Starting both clips one second in skips the first second of each entrance.
                menuAnimation["MainMenuFlyIn"].time = 1f;
                menuAnimation.Play("MainMenuFlyIn");

                Message flyInDone = new TransitionInDoneMessage(OverlayType.Main);

                StartCoroutine(NotifyFlyInDone(menuAnimation, flyInDone));

                GameObject settingsGo = Instantiate(settingsButtonPrefab);
                settingsGo.transform.parent = menuRoot.transform;
                settingsGo.transform.localPosition = Vector3.zero;

                Animation settingsAnimation = settingsGo.GetComponent<Animation>();
                settingsAnimation["SettingsButtonEntrance"].time = 1f;
                settingsAnimation.Play("SettingsButtonEntrance");
            }

            uiCamera.GetComponent<CameraWander>().enabled = true;
        }
    }

    private IEnumerator SendDelayedFinishedMessage() {
        yield return new WaitForSeconds(skipTime);
        MessageBus.Instance.PublishMessage(new MainMenuAssembledMessage());
    }

    /// <summary>
    /// Polls at each frame end until the animation stops or its object is destroyed, then publishes
    /// the message in either case.
    /// </summary>
    private IEnumerator NotifyFlyInDone(Animation anim, Message msg) {
        while (anim != null && anim.isPlaying) {
            yield return new WaitForEndOfFrame();
        }

        MessageBus.Instance.PublishMessage(msg);
    }
}
