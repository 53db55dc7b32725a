/*
 * Shows the boss warning. FadeInBg fades out the background music, starts the warning clip on this
 * object's AudioSource and fades the backdrop sprite from transparent to opaque. StartPulse and
 * StopPulse switch every warning-sign pulse together.
 */
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BossDangerController : MonoBehaviour {

	public tk2dSprite Background;
	public AlphaPulse[] Pulses;
    public AudioClip WarningClip;
    public float FadeInTime = 1f;
    public float FadeOutTime = 1f;

    private AudioSource Source;

    protected void Awake()
    {
        Source = GetComponent<AudioSource>();
    }

    public void FadeInBg()
    {
        AudioHelper.Instance.FadeOutBackgroundMusic(1f);
        Source.clip = WarningClip;
        Source.Play();
        AudioHelper.Instance.FadeIn(Source, 1f);
        StartCoroutine(Helpers.Fade(Background, 0f, 1f, FadeInTime));
	}
	
	public void FadeOutBg()
    {
        AudioHelper.Instance.FadeOut(Source, 1f);
        // Fading from the sprite's current alpha rather than from 1 means a call partway through a
        // fade-in does not jump. The audio fades always take 1 second, whatever FadeInTime and
        // FadeOutTime are.
        StartCoroutine(Helpers.Fade(Background, Background.color.a, 0f, FadeOutTime));
	}
	
	public void StartPulse()
	{
		foreach(AlphaPulse pulse in Pulses)
        {
			pulse.StartPulse();
        }
	}
	
	public void StopPulse()
	{
		foreach(AlphaPulse pulse in Pulses)
		{
			pulse.StopPulse();
		}
	}

}
