/*
 * Base for tutorials. Show sets IsShowed and activates the assigned object, Hidden only
 * deactivates it so IsShowed stays true, and Awake is an empty override point.
 */
using Assets.Scripts.UI.Overlays;

public class TutorialShowBase : SimpleChoreographer {         
    [UnityEngine.SerializeField] UnityEngine.GameObject showObject;

    
    public bool IsShowed { get; private set; }        

    protected virtual void Awake()
    {        
    }

    public virtual void Show()
    {
        IsShowed = true;
        showObject.SetActive(true);        
    }

    public virtual void Hidden()
    {
        showObject.SetActive(false);
    }    
}
