/*
 * Research save; LastResearchTime starts as the current local time in the sortable "s" format.
 */
using System;

[Serializable]
public class ResearchSaveData
{
    public int lvl;
    public string LastResearchTime;
    public double LastResearchGameTime;

    public ResearchSaveData()
    {
        this.lvl = 0;
        LastResearchTime = DateTime.Now.ToString("s");
        LastResearchGameTime = 0;
    }

}
