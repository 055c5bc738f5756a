// Stand-in for the SA plugin's GooglePlaySavedGamesManager: snapshots are JSON files
// under Application.persistentDataPath/snapshots (one per name, overwritten on save); the list of
// available saves is ordered newest first, so loading the first one returns the last saved.
// Results come a frame later through the static events, as from the service.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Never raises ActionConflict, so unlike the Google Play service, which reports conflicting
/// versions of a saved game through its conflict callback, no save conflict ever reaches the game
/// here.
/// </summary>
public class GooglePlaySavedGamesManager : SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>
{
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
    public static event Action<GP_SnapshotConflict> ActionConflict;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;

    readonly List<GP_SnapshotMeta> availableGameSaves = new List<GP_SnapshotMeta>();
    public List<GP_SnapshotMeta> AvailableGameSaves
    {
        get { return availableGameSaves; }
    }

    // The stored form of one snapshot file.
    class SnapshotFile
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public long LastModifiedTimestamp { get; set; }
        public long PlayedTime { get; set; }
        public string Data { get; set; }
    }

    static string Folder
    {
        get { return Path.Combine(Application.persistentDataPath, "snapshots"); }
    }

    static string FileFor(string name)
    {
        foreach (char c in Path.GetInvalidFileNameChars())
            name = name.Replace(c, '_');
        return Path.Combine(Folder, name + ".json");
    }

    /// <summary>
    /// coverImage is ignored in this stub, while the Google Play service stores it as the
    /// snapshot's cover image in its metadata.
    /// </summary>
    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string spanshotData, long PlayedTime)
    {
        GP_Snapshot snapshot = new GP_Snapshot();
        snapshot.meta.Title = name;
        snapshot.meta.Description = description;
        snapshot.meta.PlayedTime = PlayedTime;
        snapshot.meta.LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        snapshot.stringData = spanshotData;

        GP_SpanshotLoadResult result;
        try
        {
            Write(snapshot);
            result = new GP_SpanshotLoadResult(true, "saved " + name, snapshot);
        }
        catch (Exception e)
        {
            result = new GP_SpanshotLoadResult(false, e.Message, null);
        }
        StartCoroutine(Raise(() =>
        {
            if (ActionGameSaveResult != null)
                ActionGameSaveResult(result);
        }));
    }

    public void LoadAvailableSavedGames()
    {
        GooglePlayResult result;
        try
        {
            availableGameSaves.Clear();
            if (Directory.Exists(Folder))
            {
                foreach (string path in Directory.GetFiles(Folder, "*.json"))
                {
                    GP_Snapshot snapshot = Read(path);
                    if (snapshot != null)
                        availableGameSaves.Add(snapshot.meta);
                }
            }
            availableGameSaves.Sort((a, b) => b.LastModifiedTimestamp.CompareTo(a.LastModifiedTimestamp));
            result = new GooglePlayResult(true, availableGameSaves.Count + " saves");
        }
        catch (Exception e)
        {
            result = new GooglePlayResult(false, e.Message);
        }
        StartCoroutine(Raise(() =>
        {
            if (ActionAvailableGameSavesLoaded != null)
                ActionAvailableGameSavesLoaded(result);
        }));
    }

    public void LoadSpanshotByName(string name)
    {
        GP_SpanshotLoadResult result;
        GP_Snapshot snapshot = null;
        try
        {
            string path = FileFor(name);
            if (File.Exists(path))
                snapshot = Read(path);
        }
        catch (Exception e)
        {
            Debug.LogWarning("GooglePlaySavedGamesManager: " + e.Message);
        }
        if (snapshot != null)
            result = new GP_SpanshotLoadResult(true, "loaded " + name, snapshot);
        else
            result = new GP_SpanshotLoadResult(false, "no snapshot " + name, null);
        StartCoroutine(Raise(() =>
        {
            if (ActionGameSaveLoaded != null)
                ActionGameSaveLoaded(result);
        }));
    }

    // Used by GP_SnapshotConflict.Resolve: keeps the chosen version and reports it loaded.
    internal void ResolveConflict(GP_Snapshot snapshot)
    {
        Write(snapshot);
        GP_SpanshotLoadResult result = new GP_SpanshotLoadResult(true, "resolved " + snapshot.meta.Title, snapshot);
        StartCoroutine(Raise(() =>
        {
            if (ActionGameSaveLoaded != null)
                ActionGameSaveLoaded(result);
        }));
    }

    IEnumerator Raise(Action action)
    {
        yield return null;
        action();
    }

    static void Write(GP_Snapshot snapshot)
    {
        Directory.CreateDirectory(Folder);
        SnapshotFile file = new SnapshotFile();
        file.Title = snapshot.meta.Title;
        file.Description = snapshot.meta.Description;
        file.LastModifiedTimestamp = snapshot.meta.LastModifiedTimestamp;
        file.PlayedTime = snapshot.meta.PlayedTime;
        file.Data = snapshot.stringData;
        File.WriteAllText(FileFor(snapshot.meta.Title), JsonSerializer.Serialize(file));
    }

    static GP_Snapshot Read(string path)
    {
        SnapshotFile file = JsonSerializer.Deserialize<SnapshotFile>(File.ReadAllText(path));
        if (file == null)
            return null;
        GP_Snapshot snapshot = new GP_Snapshot();
        snapshot.meta.Title = file.Title;
        snapshot.meta.Description = file.Description;
        snapshot.meta.LastModifiedTimestamp = file.LastModifiedTimestamp;
        snapshot.meta.PlayedTime = file.PlayedTime;
        snapshot.stringData = file.Data;
        return snapshot;
    }
}
