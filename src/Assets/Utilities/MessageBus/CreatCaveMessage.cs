using Assets.InGame.Enemies;

namespace Assets.Utilities.MessageBus
{
    public class CreatCaveMessage : Message
    {
        public CreatCaveMessage(EnemyController enemyConr)
            : base(MessageType.NpcEvent)
        {
            enemyController = enemyConr;
        }

        public EnemyController enemyController;
    }
}
