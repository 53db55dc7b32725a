/*
 * System event carrying four floats: an interval's start and end, then path and enemy difficulty.
 * The constructor takes them positionally in that order, so swapped arguments silently mislabel
 * values.
 */
namespace Assets.Utilities.MessageBus
{
    public class DifficultyIntervalMessage : Message
    {
        public DifficultyIntervalMessage(float start, float end, float path, float enemy)
            : base(MessageType.SystemEvent)
        {
            IntervalStart = start;
            IntervalEnd = end;
            PathDifficulty = path;
            EnemyDifficulty = enemy;
        }

        public float IntervalStart { get; private set; }
        public float IntervalEnd { get; private set; }
        public float PathDifficulty { get; private set; }
        public float EnemyDifficulty { get; private set; }        
    }
}
