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

    protected void ListeningDemolition(Assets.Utilities.MessageBus.Message ms)
    {
        if (ms is CreatCaveMessage)
        {
            CreatCaveMessage cm = ms as CreatCaveMessage;
            if (cm.enemyController != enemyController)
            {
				if ((cm.enemyController.transform.position - transform.position).magnitude < RadiationDistance &&
					cm.enemyController.gameObject.activeSelf)
                { 
                    (cm.enemyController as MarchingAntLineController).DisposeLine();
                }
            }
        }
    }


}
