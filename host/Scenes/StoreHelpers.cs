// What the Unity scenes of the character select and the store did outside the game's scripts:
// buttons whose press is sent to a method of another object (2D Toolkit's UI item with a message
// target), and transition images whose animation calls OnTransitionStart and, at its end,
// OnTransitionComplete.
using UnityEngine;

public class SendOnTap : MonoBehaviour
{
    public GameObject target;
    public string method;

    private void OnClick() { target.SendMessage(method); }
}

public static partial class StoreParts
{
    /// <summary>A button that sends its press to target's method.</summary>
    public static GameObject Button(string name, GameObject parent, GameObject target, string method, bool active = true)
    {
        var go = Make.Object(name, parent, active);
        Make.Add<SendOnTap>(go, new { target, method });
        return go;
    }

    /// <summary>A sprite shown in colour or grey, as heroes and level cells are.</summary>
    public static ObjectColorControl ColorCell(string name, GameObject parent)
    {
        var go = Make.Object(name, parent);
        var color = Make.Object("Color", go, false);
        var grey = Make.Object("Grey", go);
        return Make.Add<ObjectColorControl>(go, new { colorObject = color, greyObject = grey });
    }

    /// <summary>A button drawn enabled or disabled, with a box collider.</summary>
    public static GameObject TwoStateButton(string name, GameObject parent, out GameObject enabled, out GameObject disabled)
    {
        var go = Make.Object(name, parent);
        Make.Add<BoxCollider>(go);
        enabled = Make.Object("Enabled", go);
        disabled = Make.Object("Disabled", go, false);
        return go;
    }

    /// <summary>The transition image's animation: OnTransitionStart as it plays, OnTransitionComplete at its end.</summary>
    public static void Transition(GameObject go)
    {
        var clip = new AnimationClip { name = "Transition", length = 1f };
        clip.AddEvent(new AnimationEvent { time = 0f, functionName = "OnTransitionStart" });
        clip.AddEvent(new AnimationEvent { time = 1f, functionName = "OnTransitionComplete" });
        Make.Add<Animation>(go, new { clip });
    }

    /// <summary>The loading overlay the transitions instantiate, as an inactive template.</summary>
    public static GameObject LoadingOverlay()
    {
        var go = Make.Object("LoadingOverlay", Make.Object("Templates", null, false));
        Make.Text("Loading", go, "Loading...");
        return go;
    }
}
