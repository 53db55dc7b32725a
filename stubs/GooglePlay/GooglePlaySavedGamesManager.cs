// Stand-in for the Google Play saved-games manager: snapshots kept as files under the data folder
// (the played time on the first line, the data after it), listed, loaded, saved and deleted after a
// short wait, for a signed-in player only. Saving under a name whose stored snapshot holds other
// data raises a conflict, which the game resolves by picking the snapshot to keep. The events live
// on the instance, so a fresh start of the player begins with none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager>
{
    public const float Latency = 0.5f;

    private Action<GooglePlayResult> savesLoaded;
    private Action<GP_SpanshotLoadResult> saveLoaded, saveResult;
    private Action<GP_DeleteSnapshotResult> saveRemoved;
    private Action<GP_SnapshotConflict> conflict;

    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded { add { Instance.savesLoaded += value; } remove { if (Existing != null) Existing.savesLoaded -= value; } }
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded { add { Instance.saveLoaded += value; } remove { if (Existing != null) Existing.saveLoaded -= value; } }
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult { add { Instance.saveResult += value; } remove { if (Existing != null) Existing.saveResult -= value; } }
    public static event Action<GP_DeleteSnapshotResult> ActionGameSaveRemoved { add { Instance.saveRemoved += value; } remove { if (Existing != null) Existing.saveRemoved -= value; } }
    public static event Action<GP_SnapshotConflict> ActionConflict { add { Instance.conflict += value; } remove { if (Existing != null) Existing.conflict -= value; } }

    public List<GP_SnapshotMeta> AvailableGameSaves { get; private set; } = new List<GP_SnapshotMeta>();

    /// <summary>
    /// Snapshots are local files in the app's data folder, one per name, unlike Google Play, which
    /// keeps saved games in the player's cloud storage; they are neither shared between devices nor
    /// seen by other installs.
    /// </summary>
    private static string Folder { get { return Path.Combine(Application.persistentDataPath, "GameServices", "SavedGames"); } }
    private static string FileOf(string name) { return Path.Combine(Folder, name + ".snapshot"); }
    private static bool SignedIn { get { return UM_GameServiceManager.Instance.IsConnected; } }

    public void LoadAvailableSavedGames()
    {
        StartCoroutine(After(() =>
        {
            if (SignedIn)
                AvailableGameSaves = Directory.Exists(Folder)
                    ? Directory.GetFiles(Folder, "*.snapshot").OrderBy(f => f).Select(f => Read(Path.GetFileNameWithoutExtension(f)).meta).ToList()
                    : new List<GP_SnapshotMeta>();
            Console.WriteLine("[saved games] " + (SignedIn ? AvailableGameSaves.Count + " saves listed" : "not signed in: saves not listed"));
            if (savesLoaded != null) savesLoaded(new GooglePlayResult(SignedIn));
        }));
    }

    public void LoadSpanshotByName(string name)
    {
        StartCoroutine(After(() =>
        {
            GP_Snapshot snapshot = SignedIn ? Read(name) : null;
            Console.WriteLine("[saved games] " + (snapshot != null ? "loaded " : "could not load ") + name);
            if (saveLoaded != null) saveLoaded(new GP_SpanshotLoadResult(snapshot != null, snapshot));
        }));
    }

    /// <summary>
    /// The description is only printed and the cover image is ignored, whereas Google Play stores
    /// both in the snapshot's metadata.
    /// </summary>
    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string data, long playedTime)
    {
        var snapshot = new GP_Snapshot(new GP_SnapshotMeta(name, playedTime), data);
        StartCoroutine(After(() =>
        {
            if (!SignedIn)
            {
                Console.WriteLine("[saved games] not signed in: " + name + " not saved");
                if (saveResult != null) saveResult(new GP_SpanshotLoadResult(false, null));
                return;
            }
            GP_Snapshot stored = Read(name);
            // The stub raises a conflict whenever a stored snapshot of this name holds different
            // data, and writes nothing until Resolve calls Commit. On Google Play, a conflict
            // comes from versions changed on different devices.
            if (stored != null && stored.stringData != data)
            {
                Console.WriteLine("[saved games] conflict: " + name + " is already saved with other data");
                if (conflict != null) conflict(new GP_SnapshotConflict(snapshot, stored));
                return;
            }
            Console.WriteLine("[saved games] saving " + name + " (" + description + ")");
            Commit(snapshot);
        }));
    }

    public void DeleteSpanshotByName(string name)
    {
        StartCoroutine(After(() =>
        {
            bool found = SignedIn && File.Exists(FileOf(name));
            if (found) File.Delete(FileOf(name));
            Console.WriteLine("[saved games] " + (found ? "deleted " : "could not delete ") + name);
            if (saveRemoved != null) saveRemoved(new GP_DeleteSnapshotResult(found));
        }));
    }

    /// <summary>Writes the snapshot under its title and reports the save.</summary>
    internal void Commit(GP_Snapshot snapshot)
    {
        Directory.CreateDirectory(Folder);
        File.WriteAllText(FileOf(snapshot.meta.Title), snapshot.meta.TotalPlayedTime + "\n" + snapshot.stringData);
        if (saveResult != null) saveResult(new GP_SpanshotLoadResult(true, snapshot));
    }

    private static GP_Snapshot Read(string name)
    {
        if (!File.Exists(FileOf(name))) return null;
        string text = File.ReadAllText(FileOf(name));
        int split = text.IndexOf('\n');
        return new GP_Snapshot(new GP_SnapshotMeta(name, long.Parse(text.Substring(0, split))), text.Substring(split + 1));
    }

    private static IEnumerator After(Action done)
    {
        yield return new WaitForSecondsRealtime(Latency);
        done();
    }
}

public class GooglePlayResult
{
    public GooglePlayResult(bool success) { isSuccess = success; }
    public bool isSuccess { get; private set; }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_SpanshotLoadResult(bool success, GP_Snapshot snapshot) : base(success) { Snapshot = snapshot; }
    public GP_Snapshot Snapshot { get; private set; }
}

public class GP_DeleteSnapshotResult : GooglePlayResult
{
    public GP_DeleteSnapshotResult(bool success) : base(success) { }
}

public class GP_SnapshotMeta
{
    public GP_SnapshotMeta(string title, long totalPlayedTime) { Title = title; TotalPlayedTime = totalPlayedTime; }
    public string Title { get; private set; }
    public long TotalPlayedTime { get; private set; }
}

public class GP_Snapshot
{
    public readonly GP_SnapshotMeta meta;
    public readonly string stringData;

    public GP_Snapshot(GP_SnapshotMeta meta, string stringData) { this.meta = meta; this.stringData = stringData; }
}

/// <summary>Two snapshots of one name: the one being saved (Snapshot) and the one already stored.</summary>
public class GP_SnapshotConflict
{
    public GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot) { Snapshot = snapshot; ConflictingSnapshot = conflictingSnapshot; }
    public GP_Snapshot Snapshot { get; private set; }
    public GP_Snapshot ConflictingSnapshot { get; private set; }

    /// <summary>Keeps the chosen snapshot under the name.</summary>
    public void Resolve(GP_Snapshot chosen)
    {
        Console.WriteLine("[saved games] conflict on " + chosen.meta.Title + " resolved");
        GooglePlaySavedGamesManager.Instance.Commit(chosen);
    }
}
