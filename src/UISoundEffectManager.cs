/// <summary>
/// Plays the serialized buttonClick clip through AudioHelper.PlayUiSfx. The method is virtual so
/// subclasses can replace it.
/// </summary>
public class UISoundEffectManager : UnityEngine.MonoBehaviour 
{
    [UnityEngine.SerializeField]
    protected UnityEngine.AudioClip buttonClick = null;
    
    public virtual void PlayButtonClickSFX()
    {
        AudioHelper.Instance.PlayUiSfx(this.buttonClick);
    }
}
