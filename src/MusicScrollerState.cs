/*
 * Uses the same values as MusicControllerState: Disabled 0, PlaylistView 1, TrackView 2 and Total
 * 3.
 */
using System;

[Serializable]
public enum MusicScrollerState
{
    None = -1,
    Disabled,
    PlaylistView,
    TrackView,
    Total
}
