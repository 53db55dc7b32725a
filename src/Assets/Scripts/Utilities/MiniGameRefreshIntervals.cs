/*
 * Holds an ascending table of wait values as compile-time constants; from the ninth entry on they
 * level off at 60, the same as DefaultWait.
 */
namespace Assets.Scripts.Utilities
{
    public sealed class MiniGameRefreshIntervals
    {
        public const int FirstWait = 1;
        public const int SecondWait = 3;
        public const int ThirdWait = 5;
        public const int FourthWait = 7;
        public const int FifthWait = 10;
        public const int SixthWait = 15;
        public const int SeventhWait = 25;
        public const int EighthWait = 45;
        public const int NinthWait = 60;
        public const int TenthWait = 60;
        public const int EleventhWait = 60;
        public const int DefaultWait = 60;
    }
}
