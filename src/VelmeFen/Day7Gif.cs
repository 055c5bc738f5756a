/*
 * Enums for a GIF player: which Unity application folder the file is read from, and the player's
 * states, from preprocessing and loading to playing, stopped, error or disabled.
 */
namespace VelmeFen
{
    public enum GifPath
    {
        /// <summary>
        /// Application.streamingAssetsPath
        /// </summary>
        StreamingAssetsPath,
        /// <summary>
        /// Application.persistentDataPath
        /// </summary>
        PersistentDataPath,
        /// <summary>
        /// Application.temporaryCachePath
        /// </summary>
        TemporaryCachePath
    }

    public enum GifPlayerState
    {
        PreProcessing,
        Loading,
        Stopped,
        Playing,
        Error,
        Disabled
    }
}
