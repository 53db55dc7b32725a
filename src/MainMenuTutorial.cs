/*
 * On a first play, drives the main menu tutorial from system-event messages. The tutorial is shown
 * when a ConnectionResult overlay finishes exiting, or when the AttemptConnection overlay exits
 * after a dialog returned false. It is torn down and hidden when the Tutorial overlay itself
 * exits. The static MainMenuTutorialShowed flag is true by default and is cleared only on the
 * first-play path in Awake; it gates all message handling.
 */
using Assets.Scripts.UI.Overlays;
using Assets.Utilities.MessageBus;


public class MainMenuTutorial : TutorialShowBase
{
    bool CancelIsPressed;

    [UnityEngine.SerializeField] OverlayInformation OverlayObject;

    UnityEngine.GameObject currOverlay;
    static bool MainMenuTutorialShowed = true;    


    protected override void Awake()
    {
        if (GarnoLin.Infinity.Utilities.SystemState.Instance.IsFirstTimePlaying)
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
            // Registration, clearing the flag and base.Awake all happen only on the first-play
            // path.
            MainMenuTutorialShowed = false;
            base.Awake();          
        }
    }
    
    void OnDestroy()
    {        
        MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }
    
    void ProcessSystemEvents(Message msg)
    {
        if (!MainMenuTutorialShowed)
        {
            if (msg is TransitionOutDoneMessage)
            {
                OverlayType type = (msg as TransitionOutDoneMessage).Type;
                if (type == OverlayType.ConnectionResult)
                {
                    Show();
                }
                else if (CancelIsPressed && type == OverlayType.AttemptConnection)
                {
                    Show();
                }
                else if (type == OverlayType.Tutorial)
                {
                    MainMenuTutorialShowed = true;
                    // The summoned overlay is destroyed before the container is hidden.
                    UnityEngine.Object.Destroy(currOverlay.gameObject);
                    currOverlay = null;
                    Hidden();
                }
            }

            if (msg is DialogResultMessage)
            {
                DialogResultMessage message = msg as DialogResultMessage;
                // A false dialog result counts as cancel, which the AttemptConnection branch above
                // checks.
                CancelIsPressed = !message.Result;
            }
        }
        
    }

    public override void Show()
    {
        base.Show();
        //show tutorial overlay
        currOverlay = SummonOverlayHelper(OverlayObject);
    }
}
