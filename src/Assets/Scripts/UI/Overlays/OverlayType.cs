/*
 * Names every overlay screen the UI can show, from prompts and connection steps to pause, store
 * and boss panels.
 */
namespace Assets.Scripts.UI.Overlays
{
    public enum OverlayType
    {
        /// <summary>
        /// First member, so it is the value of any unset field.
        /// </summary>
        Unspecified,
        Main,
        Reward,
        Prompt,
        Transition,
        HighScore,
        Rating,
        ConnectionFailed,
        AttemptConnection,
        Connecting,
        ConnectionResult,
        Continue,
        GameOver,
        Pause,
        Settings,
        BuyLife,
        UseLife,
        GoToStore,
        ErrorMessage,
        QuestClaim,
        LoadingSaves,
        ZoneBanner,
        DifficultyIncrease,
        ScreenSplatter,
        Portal,
        Tutorial,
        SolveFinalBoss,
        BossComic
    }
}
