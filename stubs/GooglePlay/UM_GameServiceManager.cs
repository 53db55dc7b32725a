// Stand-in for the Ultimate Mobile game-service manager: sign-in and leaderboards. Signing in
// succeeds after a short wait; each board keeps the player's best score in a file under the data
// folder, serves it back for the player, and the leaderboard UI prints the boards. The events live
// on the instance, so a fresh start of the player begins with none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
    public const float Latency = 1f;

    private Action connected, disconnected;
    private Action<UM_LeaderboardResult> scoresLoaded;

    public static event Action OnPlayerConnected { add { Instance.connected += value; } remove { if (Existing != null) Existing.connected -= value; } }
    public static event Action OnPlayerDisconnected { add { Instance.disconnected += value; } remove { if (Existing != null) Existing.disconnected -= value; } }
    public static event Action<UM_LeaderboardResult> ActionScoresListLoaded { add { Instance.scoresLoaded += value; } remove { if (Existing != null) Existing.scoresLoaded -= value; } }

    public UM_ConnectionState ConnectionSate { get; private set; }
    public bool IsConnected { get { return ConnectionSate == UM_ConnectionState.CONNECTED; } }

    private static string BoardsFile { get { return Path.Combine(Application.persistentDataPath, "GameServices", "leaderboards.txt"); } }

    public void Connect()
    {
        if (ConnectionSate == UM_ConnectionState.CONNECTING || IsConnected) return;
        ConnectionSate = UM_ConnectionState.CONNECTING;
        Console.WriteLine("[game services] signing in");
        // Sign-in here always succeeds after Latency seconds. Unlike the real service, it has no
        // path for a failed or cancelled sign-in.
        StartCoroutine(After(() =>
        {
            ConnectionSate = UM_ConnectionState.CONNECTED;
            Console.WriteLine("[game services] signed in");
            if (connected != null) connected();
        }));
    }

    public void Disconnect()
    {
        StopAllCoroutines();
        ConnectionSate = UM_ConnectionState.DISCONNECTED;
        Console.WriteLine("[game services] signed out");
        if (disconnected != null) disconnected();
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        if (!IsConnected) { Console.WriteLine("[game services] not signed in: score " + score + " for " + leaderboardId + " not sent"); return; }
        var boards = ReadBoards();
        long best;
        // Only the player's best score per board is kept, in a local file. Nothing reaches an
        // online leaderboard.
        if (!boards.TryGetValue(leaderboardId, out best) || score > best) boards[leaderboardId] = score;
        Directory.CreateDirectory(Path.GetDirectoryName(BoardsFile));
        File.WriteAllLines(BoardsFile, boards.Select(b => b.Key + "\t" + b.Value));
        Console.WriteLine("[game services] score " + score + " submitted to " + leaderboardId);
    }

    public void LoadPlayerCenteredScores(string leaderboardId, int maxResults, UM_TimeSpan timeSpan, UM_CollectionType collection)
    {
        if (!IsConnected) { Console.WriteLine("[game services] not signed in: " + leaderboardId + " not loaded"); return; }
        // maxResults, timeSpan and collection are ignored. The result holds just the player's
        // stored best, or 0 for a board with none, not the scores around the player.
        StartCoroutine(After(() =>
        {
            long score;
            ReadBoards().TryGetValue(leaderboardId, out score);
            if (scoresLoaded != null) scoresLoaded(new UM_LeaderboardResult(new UM_Leaderboard(leaderboardId, score)));
        }));
    }

    public void ShowLeaderBoardsUI()
    {
        if (!IsConnected) { Console.WriteLine("[game services] not signed in: no leaderboards"); return; }
        StartCoroutine(After(() =>
        {
            Console.WriteLine("[game services] leaderboards:");
            foreach (var b in ReadBoards()) Console.WriteLine("[game services]   " + b.Key + ": " + b.Value);
        }));
    }

    private static Dictionary<string, long> ReadBoards()
    {
        if (!File.Exists(BoardsFile)) return new Dictionary<string, long>();
        return File.ReadAllLines(BoardsFile).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => long.Parse(p[1]));
    }

    private static IEnumerator After(Action done)
    {
        yield return new WaitForSecondsRealtime(Latency);
        done();
    }
}

public class UM_LeaderboardResult
{
    public UM_LeaderboardResult(UM_Leaderboard leaderboard) { Leaderboard = leaderboard; }
    public UM_Leaderboard Leaderboard { get; private set; }
}

public class UM_Leaderboard
{
    public readonly string id;
    private readonly long playerScore;

    public UM_Leaderboard(string id, long playerScore) { this.id = id; this.playerScore = playerScore; }

    /// <summary>The player's best score on this board; 0 when the player has none.</summary>
    public UM_Score GetCurrentPlayerScore(UM_TimeSpan timeSpan, UM_CollectionType collection) { return new UM_Score(playerScore); }
}

public class UM_Score
{
    public UM_Score(long score) { LongScore = score; }
    public long LongScore { get; private set; }
}
