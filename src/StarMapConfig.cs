/*
 * Asset holding the list of sector data items.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarMapConfig : ScriptableObject
{
    public List<SectorData> Items;
    
}
