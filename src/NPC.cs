/// <summary>
/// Serializable record of a sprite icon, a name and message lines.
/// </summary>
[System.Serializable]
public class NPC
{
    public UnityEngine.Sprite icon;
    public string name;
    public string[] messages;
}
