using UnityEngine;

/// <summary>
/// Holder of the music tab's Apple Music access: the developer token and the playlist ids come
/// from the title data at login. destroyed tells callers not to recreate it once it is gone.
/// </summary>
public class MusicManager : Singleton<MusicManager>
{
    public static bool destroyed;

    public string DeveloperToken;
    public string PlaylistIDs;

    private void Awake()
    {
        destroyed = false;
    }

    private void OnDestroy()
    {
        destroyed = true;
    }
}
