/*
 * Serializable sector settings: name, description, boss count, location sprite and placement, and
 * four galaxy message sets for intro, mega-boss entry, victory and defeat. Each message set holds
 * ordered messages with sender and side, plus a trigger point, a boss number and whether an
 * incoming box comes first.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SectorData
{
    public string sectorName;
    public string sectorDescription;
    public int bosses;

    public Sprite location;
    public Vector2 locationPosition = new Vector2(239 , 0);
    public Vector4 hsvColor;
    public bool isFlipped;

    public GalaxyMessageDataSet introMessages;
    public GalaxyMessageDataSet megaBossEntryMessages;
    public GalaxyMessageDataSet victoryMessages;
    public GalaxyMessageDataSet defeatMessages;
}

[System.Serializable]
public class GalaxyMessageData{
    public Sprite sender;
    public string sender_name;
    [Multiline]
    public string message;

    public AllySide side;
}

[System.Serializable]
public class GalaxyMessageDataSet
{
    public GalaxyDialogueTrigger triggerPoint;
    public int bossNumber;
    public bool showIncoming;
    public List<GalaxyMessageData> messages;
}
