/*
 * Plays the icon's animation clip a set number of times in a row and then hides its arrow and
 * lightning objects. Play starts a coroutine that waits for each run to end before replaying the
 * clip and raising OnAnimationPlay, then calls TurnOff after the last run. Reset stops and rewinds
 * the clip.
 */
namespace Assets.Scripts.Game
{
	using System;
	using UnityEngine;
	using System.Collections;

	[RequireComponent(typeof(Animation))]
	public class PowerUpIcon: MonoBehaviour
	{
		private const string ClipName = "PowerUpIcon";

		#region INSPECTOR
		[SerializeField]
		private GameObject upwardsArrow;
		[SerializeField]
		private GameObject lightning;
		[SerializeField]
		private int animationLoops = 3;
		#endregion
		public Action OnAnimationPlay;	

		private Animation anim;

		#region UNITY_CB
		private void Awake() 
		{
			anim = GetComponent<Animation>();
		}
		#endregion

		public void Reset()
		{
			if(anim.isPlaying)
				anim.Stop();
			anim.Rewind();
		}

		public void TurnOff()
		{
			upwardsArrow.SetActive(false);
			lightning.SetActive(false);
		}

		public void TurnOn()
		{
			upwardsArrow.SetActive(true);
			lightning.SetActive(true);
		}

		public void Play()
		{	
			// Ignored while the clip is running, so a new request does not start a second loop
			// coroutine.
			if(anim.isPlaying)
				return;
			StartCoroutine(LoopAndTurnOff());
		}

		private IEnumerator LoopAndTurnOff()
		{
			// With animationLoops at 3, the clip plays three times and OnAnimationPlay fires three
			// times. Zero or a negative value goes straight to TurnOff.
			for(int i = 0; i < animationLoops; i++)
			{
				while(anim.isPlaying)
					yield return new WaitForEndOfFrame();
				anim.Play(ClipName);
				if(OnAnimationPlay != null)
					OnAnimationPlay();
			}
			while(anim.isPlaying)
				yield return new WaitForEndOfFrame();
			TurnOff();
		}
	}
}
