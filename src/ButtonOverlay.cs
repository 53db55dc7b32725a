/*
 * Base for overlay buttons: it caches the object's Animation and Collider in Awake, and Enable and
 * Disable toggle that collider. A hidden flag starts true and follows TransitionIn and
 * TransitionOut.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;
using Assets.InGame.Scripts;

public abstract class ButtonOverlay : MonoBehaviour, IOverlay 
{
	protected abstract void OnClick();

	private bool hiddenState = true;
	private Collider col;
	protected Animation anim;

	internal bool IsHidden()
	{
		return hiddenState;
	}

	protected virtual void Awake()
	{
		anim = GetComponent<Animation>();
		col = GetComponent<Collider>();
	}

	public void Enable()
	{
		col.enabled = true;
	}

	public void Disable()
	{
		col.enabled = false;
	}

	public virtual void TransitionIn()
	{
		hiddenState = false;
	}

	public virtual void TransitionOut()
	{
		hiddenState = true;
	}
}
