/*
 * Pages through tutorial overlays on a first play. Awake registers for messages and shows the book
 * only when IsFirstTimePlaying is set and IsShowed is false; Start then summons page 0. Each time
 * a Tutorial overlay finishes exiting, ShowNext destroys the current page and summons the next.
 * Past the last page it hides the book, clears IsFirstTimePlaying and activates the transition
 * object with PLAY as its target.
 */
using Assets.Scripts.UI.Overlays;
using Assets.Utilities.MessageBus;


public class TutorialBook : TutorialShowBase
{
    [UnityEngine.SerializeField] SelectionCharacterTransItionComplete TransItionComplete;
    [UnityEngine.SerializeField] OverlayInformation[] OverlayObject;
    UnityEngine.GameObject currOverlay;
    int currOverlayInfID;

    static bool tutorialBookIsShowed = true;

    protected override void Awake()
    {
        base.Awake();
                
        if (GarnoLin.Infinity.Utilities.SystemState.Instance.IsFirstTimePlaying && !IsShowed)
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
            tutorialBookIsShowed = false;
            Show();
        }
    }

    protected void Start()
    {
        currOverlayInfID = 0;
        // IsShowed is true here only if Awake's Show ran, so page 0 appears only on the first-play
        // path.
        if (IsShowed)
            currOverlay = SummonOverlayHelper(OverlayObject[currOverlayInfID]);
    }
    
    void OnDestroy()
    {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }
    
    void ProcessSystemEvents(Message msg)
    {
        if (!tutorialBookIsShowed)
        {
            if (msg is TransitionOutDoneMessage)
            {
                OverlayType type = (msg as TransitionOutDoneMessage).Type;
                
                if (type == OverlayType.Tutorial)
                {
                    ShowNext();
                }
            }
        }
    }

    public virtual void ShowNext()
    {
        UnityEngine.Object.Destroy(currOverlay);
        currOverlay = null;
        currOverlayInfID++;
        // For example, with 3 pages, IDs 0 to 2 are shown, and reaching 3 ends the book.
        if (currOverlayInfID > OverlayObject.Length-1)
        {
            tutorialBookIsShowed = true;
            Hidden();
            // Clearing the flag makes later Awake checks in these tutorials skip registration.
            GarnoLin.Infinity.Utilities.SystemState.Instance.IsFirstTimePlaying=false;
            TransItionComplete.SetBackScene(ScenesType.Scenes.PLAY);
            TransItionComplete.gameObject.SetActive(true);

        }
        else
        {
            currOverlay = SummonOverlayHelper(OverlayObject[currOverlayInfID]);
        }
    }
}
