/*
 * Briefly tints every tk2dSprite under this object when OnHit is called. Over HitFlashDuration the
 * color blends from DefaultTint to HitTintColor during the first half and back again during the
 * second, then is set exactly to DefaultTint.
 */
using UnityEngine;

public class FlashOnHit : MonoBehaviour
{
	private float hitTime;
	public float HitFlashDuration;
	public Color HitTintColor;
	public Color DefaultTint;

	private bool isHit;
	private tk2dSprite[] sprites;

	public void Start() {
		Initiate();
	}

	public void Initiate() {
		// Child sprites are cached once, and later calls keep that first list.
		if(sprites == null) {
			sprites = GetComponentsInChildren<tk2dSprite>();
		}
	}

	public void OnHit()
	{
		isHit = true;
		// A new hit restarts the flash from the beginning.
		hitTime = Time.time;
	}

	protected void Update()
	{
		if (isHit)
		{
			float timeElapsed = Time.time - hitTime;
			float timeWeighted = timeElapsed / HitFlashDuration;
			
			if (timeWeighted >= 1)
			{
				isHit = false;
				
				foreach(tk2dSprite sprite in sprites) {
					sprite.color = DefaultTint;
				}
			}
			else if (timeWeighted > 0.5f)
			{
				// decrease tint
				float tintWeight = timeWeighted / 0.5f - 1f;

				foreach(tk2dSprite sprite in sprites) {
					sprite.color = tintWeight * DefaultTint + (1 - tintWeight) * HitTintColor;
				}
			}
			else
			{
				// increase tint
				float tintWeight = timeWeighted / 0.5f;

				foreach(tk2dSprite sprite in sprites) {
					sprite.color = (1 - tintWeight) * DefaultTint + tintWeight * HitTintColor;
				}
			}
		}
	}
}
