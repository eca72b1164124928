/*
 * Expedition progress runs from Locked 0 to Completed 3, with None at -1 and Total at 4, the same
 * layout as CaptainState.
 */
using System;

[Serializable]
public enum ExpeditionState
{
    None = -1,

    Locked,
    Available,
    InProgress,
    Completed,

    Total
}
