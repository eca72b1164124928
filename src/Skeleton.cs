/*
 * Builds a ship's look from prefabs by spawning each prefab at the slot of its matching part
 * holder and parenting it to this skeleton.
 */
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;
using PathologicalGames;

public class Skeleton : MonoBehaviour
{

    public SkeletonPartHolder[] partHolders;

    public bool allowDuplicates = true;

    /// <summary>
    /// A holder with children gets one instance per child, placed at that child's world position
    /// and rotation. Its scale is the holder scale times the child scale, so (-1,1,1) with (1,2,1)
    /// gives (-1,2,1). A holder without children gets one instance, and its local position is
    /// reused as a local position under this skeleton.
    /// </summary>
    void SpawnPart(GameObject partPrefab, SkeletonPartHolder part)
    {
        // Check if part has custom child transfrom for multiple parts of the same type.
        if (part.transform.childCount > 0)
        {
            Transform instantiatedPart;
            for (int i = 0; i < part.transform.childCount; i++)
            {
                instantiatedPart = Instantiate(partPrefab.transform);
                instantiatedPart.SetParent(transform);

                instantiatedPart.position = part.transform.GetChild(i).position;
                instantiatedPart.localScale = Vector3.Scale(part.transform.localScale, part.transform.GetChild(i).localScale);
                instantiatedPart.rotation = part.transform.GetChild(i).rotation;
            }
        }
        else //No duplicates needed, spawn a single instance.
        {
            Transform instantiatedPart = Instantiate(partPrefab.transform);
            instantiatedPart.SetParent(transform);

            instantiatedPart.localPosition = part.transform.localPosition;
            instantiatedPart.localScale = part.transform.localScale;
            instantiatedPart.rotation = part.transform.rotation;
        }
    }

    /// <summary>
    /// Handle appearnce changes
    /// </summary>

    public void SetAppearnace(GameObject[] prefabs)
    {
        // Prefab i goes to holder i. The counter advances for every holder, so prefabs needs at
        // least as many entries as partHolders, and a holder with any other part name spawns
        // nothing but still uses up its slot.
        int partCount = 0;

        for (int i = 0; i < partHolders.Length; i++)
        {
            switch (partHolders[i].partName)
            {
                case PartName.Head:
                    SpawnPart(prefabs[partCount], partHolders[i]);
                    break;
                case PartName.Wing:
                    SpawnPart(prefabs[partCount], partHolders[i]);
                    break;
                case PartName.Turret:
                    SpawnPart(prefabs[partCount], partHolders[i]);
                    break;
            }
            partCount++;
        }
    }
}
