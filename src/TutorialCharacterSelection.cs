/*
 * Shows the character select tutorial as a sequence of overlays on a first play. Awake shows the
 * container and summons page 0 itself. Each Tutorial exit message then advances through ShowNext.
 * After the last page the tutorial only hides itself and does not change IsFirstTimePlaying.
 */
using Assets.Scripts.UI.Overlays;
using Assets.Utilities.MessageBus;


public class TutorialCharacterSelection : TutorialShowBase
{
    [UnityEngine.SerializeField] OverlayInformation[] OverlayObject;
    UnityEngine.GameObject currOverlay;
    int currOverlayInfID;

    static bool characterSelectionTutShowed = true;

    protected override void Awake()
    {

        base.Awake();

        if (GarnoLin.Infinity.Utilities.SystemState.Instance.IsFirstTimePlaying && !IsShowed)
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
            characterSelectionTutShowed=false;
            Show();
            // The index is reset before page 0 is summoned.
            currOverlayInfID = 0;
            currOverlay = SummonOverlayHelper(OverlayObject[currOverlayInfID]);
        }
    }

    void OnDestroy()
    {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);        
    }

    void ProcessSystemEvents(Message msg)
    {
        if (!characterSelectionTutShowed)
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
        // For example, with 2 overlays, ID 2 is greater than 1, so the sequence ends.
        if (currOverlayInfID > OverlayObject.Length - 1)
        {
            characterSelectionTutShowed=true;
            Hidden();            
        }
        else
        {
            currOverlay = SummonOverlayHelper(OverlayObject[currOverlayInfID]);
        }
    }
}
