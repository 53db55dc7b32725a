/*
 * NpcEvent message exposing an EnemyController through a public mutable field rather than a
 * read-only property.
 */
using Assets.InGame.Enemies;

namespace Assets.Utilities.MessageBus
{
    public class CreatCaveMessage : Message
    {
        public CreatCaveMessage(EnemyController controller)
            : base(MessageType.NpcEvent)
        {
            enemyController = controller;
        }

        public EnemyController enemyController;
    }
}
