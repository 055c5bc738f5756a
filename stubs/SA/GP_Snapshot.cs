// Stand-in for the SA plugin's saved-game snapshot types: GP_SnapshotMeta (title,
// description, last modified time in Unix milliseconds, played time), GP_Snapshot (meta + string data)
// and GP_SnapshotConflict (two versions of one snapshot; Resolve keeps the chosen one).
public class GP_SnapshotMeta
{
    public string Title;
    public string Description;
    public long LastModifiedTimestamp;
    public long PlayedTime;
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta = new GP_SnapshotMeta();
    public string stringData;
}

public class GP_SnapshotConflict
{
    public GP_Snapshot Snapshot;
    public GP_Snapshot ConflictingSnapshot;

    public void Resolve(GP_Snapshot snapshot)
    {
        GooglePlaySavedGamesManager.Instance.ResolveConflict(snapshot);
    }
}
