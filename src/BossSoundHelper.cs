/*
 * Adds a separate background-music source to the NPC sound state and lets the boss loop an
 * inherited clip by index. StopAllBossSound silences both sources.
 */
using UnityEngine;

public class BossSoundHelper : NPCSoundBaseState
{

	public AudioSource BossBackGroundSound;
	public AudioClip BossBackGroundClip;
	public void PlayBossBackGroundSound()
	{
		BossBackGroundSound.clip = BossBackGroundClip;
		BossBackGroundSound.Play();
	}

	public void StopBossBackGroundSound()
	{
		BossBackGroundSound .Stop();
	}

	public void LoopPlayBossSound(int Clip)
	{
		NPCAudioSource.loop = true;
		NPCAudioSource.clip = AudioClips[Clip];
		NPCAudioSource.Play();
	}
	
	public void StopAllBossSound()
	{
		Stop();
		BossBackGroundSound.Stop();
	}
}
