// Stand-in for 2D Toolkit's UI toggle buttons: a button keeps its on/off state and flips it when
// pressed; a group keeps which one of its buttons is on. A press (not a set from code) sends the
// method named by the scene to the scene's target object.
using UnityEngine;

public class tk2dUIToggleButton : MonoBehaviour, IStandInState
{
    public bool isOn;
    /// <summary>The group this button belongs to, if any: a press then selects it in the group.</summary>
    public tk2dUIToggleButtonGroup group;
    public GameObject changeTarget;
    public string changeMethod = "";

    public bool IsOn
    {
        get { return isOn; }
        set { isOn = value; }
    }

    private void OnClick()
    {
        if (group != null)
        {
            group.Press(this);
            return;
        }
        IsOn = !IsOn;
        if (changeTarget != null && changeMethod != "")
            changeTarget.SendMessage(changeMethod, SendMessageOptions.DontRequireReceiver);
    }
}

public class tk2dUIToggleButtonGroup : MonoBehaviour, IStandInState
{
    public tk2dUIToggleButton[] toggleButtons = new tk2dUIToggleButton[0];
    public GameObject changeTarget;
    public string changeMethod = "";
    private int selectedIndex;

    public int SelectedIndex
    {
        get { return selectedIndex; }
        set
        {
            selectedIndex = value;
            for (int i = 0; i < toggleButtons.Length; i++) toggleButtons[i].IsOn = i == value;
        }
    }

    internal void Press(tk2dUIToggleButton button)
    {
        int index = System.Array.IndexOf(toggleButtons, button);
        if (index < 0 || index == selectedIndex) return;
        SelectedIndex = index;
        if (changeTarget != null && changeMethod != "")
            changeTarget.SendMessage(changeMethod, SendMessageOptions.DontRequireReceiver);
    }
}
