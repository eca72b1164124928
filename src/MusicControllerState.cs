/*
 * Music controller modes: Disabled 0, PlaylistView 1 and TrackView 2; None is -1 and Total is 3.
 */
using System;

[Serializable]
public enum MusicControllerState
{
    None = -1,
    Disabled,
    PlaylistView,
    TrackView,
    Total,
}
