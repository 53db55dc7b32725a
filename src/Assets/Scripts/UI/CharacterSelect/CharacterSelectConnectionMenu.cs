/*
 * While this menu is enabled it publishes a ColliderEnableMessage that turns colliders off. When
 * it is disabled it publishes one that turns them back on, so listeners stop taking input behind
 * it.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;


namespace Assets.Scripts.UI.CharacterSelect{
public class CharacterSelectConnectionMenu : MonoBehaviour
{
	private void OnEnable()
	{
		MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));
		Debug.Log("TODO: Hook up our Connection Event");
	}

	private void OnDisable()
	{
		MessageBus.Instance.PublishMessage(new ColliderEnableMessage(true));
		Debug.Log("TODO: Unhook our Connection Event");
	}
}
}
