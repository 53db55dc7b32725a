/*
 * Tutorial overlay whose entrance and exit animation names come from two assigned clips. It tags
 * itself as a Tutorial overlay before base Awake, and ClickHidden plays a click and starts its
 * exit.
 */
using Assets.Scripts.UI.Overlays;
using UnityEngine;

public class MainMenuTutorialOverlay : OverlayBase
{
    public AnimationClip InClip;
    public AnimationClip OutClip;

    protected override string EntranceClipName
    {
        get { return InClip.name; }
    }

    protected override string ExitClipName
    {
        get { return OutClip.name; }
    }

    protected override void Awake()
    {
        TypeOfOverlay = OverlayType.Tutorial;
        base.Awake();
    }

    public virtual void ClickHidden()
    {
        PlayButtonClick();
        TransitionOut();
    }
}
