// Stand-in for the Instagram share plugin's InstagramPostResult: the outcome of a post. The game's
// screens name success both Success and Successful, so the two are one value.
public enum InstagramPostResult
{
    Success,
    Successful = Success,
    Error,
    Failed,
    Cancel,
    Aborted,
    Block,
    AlreadyPosting,
    Installed,
    NotInstalled,
    UnInstalled,
    Unknown
}
