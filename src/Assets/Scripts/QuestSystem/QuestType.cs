/*
 * Names the daily quest goals: kills per enemy kind, points, bombs, bosses, distance and portals.
 */
namespace Assets.Scripts.QuestSystem
{
    public enum QuestType
    {
        BlackFlyQuest,
        MosquitoQuest,
        AphidQuest,
        AntQuest,
        PointsQuest,
        BombQuest,
        BossQuest,
        DistanceQuest,
        EnemyQuest,
        PortalQuest
    }
}
