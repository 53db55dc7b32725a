/*
 * Drives a victory banner. On Start it plays the victory sound and starts a coroutine that
 * publishes a PlayerGrowMessage on the message bus after the serialized delay in seconds. SetText
 * fills the score text mesh and SizeUpTextSoundEffect plays a sound; both are public and are not
 * called from inside this class.
 */
using Assets.Scripts.SoundEffects;
using Assets.Utilities.MessageBus;
using System.Collections;
using UnityEngine;

public class VictoryBannerBehaviour : MonoBehaviour
{
    #region Fields (2) 

    [SerializeField]
    private float delayForAlexExpandMessage;
    [SerializeField]
    private tk2dTextMesh scoreText;
    
    #endregion Fields 


    /// <summary>
    /// Start this instance.
    /// </summary>
    public void Start()
    {
        // Needs the GameSoundEffects singleton to exist by the time this object starts.
        GameSoundEffects.Instance.PlayVictoryEffect();

        // Publishes the player grow message after x seconds.
        StartCoroutine(Delay());     
    }


    /// <summary>
    /// Sets the text.
    /// </summary>
    /// <param name="data">Data.</param>
    public void SetText(string data)
    {
        scoreText.text = data;
    }


    /// <summary>
    /// Sizes up text sound effect. (for centering the text)
    /// </summary>
    public void SizeUpTextSoundEffect()
    {
        GameSoundEffects.Instance.PlaySizeUpTextEffect();
    }


    #region (For -- Delay) Publishes the player grow message after x seconds. 

    /// <summary>
    /// Delay.
    /// </summary>
    /// <returns>The delay.</returns>
    private IEnumerator Delay()
    {
        yield return new WaitForSeconds(delayForAlexExpandMessage);
        MessageBus.Instance.PublishMessage(new PlayerGrowMessage());
    }

    #endregion (For -- Delay) Publishes the player grow message after x seconds.
}
