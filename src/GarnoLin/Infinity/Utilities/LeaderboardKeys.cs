/*
 * Holds the names of leaderboard streams: overall score, farthest run, bugs killed, coins
 * collected and one score board per hero.
 */
using UnityEngine;

namespace GarnoLin.Infinity.Utilities
{
    /// <summary>
    /// A collection of strings that represent leaderboard streams.
    /// Online leaderboards use this to determine which type of score to upload to a player.
    /// </summary>
    public static class LeaderboardKeys
    {
        /// <summary>
        /// These strings are the stream names themselves, so editing a value sends scores to a
        /// different stream.
        /// </summary>
        public const string HighScore = "High Scores";

        public const string FarthestDistance = "Farthest Runs";

        public const string MostBugsKilled = "Most Bugs Killed";

        public const string MostCoinsCollected = "Most Coins";

        // Character High Scores

        public const string AlexHighScores = "High Scores - GarnoLin.";

        /// <summary>
        /// Each hero constant names that hero's own score board, separate from the overall high
        /// scores.
        /// </summary>
        public const string AlyssaHighScores = "High Scores - Alyssa W.";

        public const string AdamHighScores = "High Scores - A.D.A.M.";

        public const string DorvodorHighScores = "High Scores - Dorvodor K.";

        public const string AnToniHighScores = "High Scores - AnToni";

        public const string AmyHighScores = "High Scores - Queen Amy";

        public const string DoveHighScores = "High Scores - Princess Dove";

    }
}
