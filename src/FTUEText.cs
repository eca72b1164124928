/*
 * Holds one FTUE step's text as a Dialogue string plus an ActionTxt string.
 */
using System;
using UnityEngine;

[Serializable]
public struct FTUEText
{
    public string Dialogue;
    public string ActionTxt;
}
