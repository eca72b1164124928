/*
 * Captain progress states run from Locked 0 to Completed 3, with None at -1 and Total at 4.
 */
using System;

[Serializable]
public enum CaptainState
{
    None = -1,

    Locked,
    Available,
    InProgress,
    Completed,

    Total

}
