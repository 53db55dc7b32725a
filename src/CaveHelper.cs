/*
 * While enabled, listens for NPC events on the message bus. A CreatCaveMessage about a different
 * MarchingAntLineController is acted on only if that controller's object is active and closer than
 * RadiationDistance to this object. In that case its line is disposed. The serialized controller
 * on this component is never disposed by its own message.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;
using Assets.InGame.Enemies;


public class CaveHelper : MonoBehaviour
{

	[SerializeField]
	private MarchingAntLineController enemyController;
    //----Effect Radiation Distance
    [SerializeField]
    protected float RadiationDistance = 3;

    protected void OnEnable()
    {
        MessageBus.Instance.AddReceiver(Assets.Utilities.MessageBus.Message.MessageType.NpcEvent, ListeningDemolition);
    }

    protected void OnDisable()
    {
        MessageBus.Instance.RemoveReceiver(Assets.Utilities.MessageBus.Message.MessageType.NpcEvent, ListeningDemolition);
    }

    protected void ListeningDemolition(Assets.Utilities.MessageBus.Message message)
    {
        if (message is CreatCaveMessage)
        {
            CreatCaveMessage caveMessage = message as CreatCaveMessage;
            if (caveMessage.enemyController != enemyController)
            {
				// Distance is the full 3D magnitude, so a z difference counts too.
				if ((caveMessage.enemyController.transform.position - transform.position).magnitude < RadiationDistance &&
					caveMessage.enemyController.gameObject.activeSelf)
                { 
                    (caveMessage.enemyController as MarchingAntLineController).DisposeLine();
                }
            }
        }
    }


}
