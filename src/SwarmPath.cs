/*
 * Editor helper that copies the world positions of PathNodes into Nodes when that list changes in
 * the inspector or the button is pressed. It draws Nodes as connected red line segments in the
 * scene view.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class SwarmPath : MonoBehaviour
{
    [OnValueChanged("OnNodesChanged")] public List<Transform> PathNodes;
    public List<Vector3> Nodes;


    [Button]
    private void OnNodesChanged()
    {
        if (Nodes == null)
        {
            Nodes = new List<Vector3>();
        }
        Nodes.Clear();
        for(int i = 0; i < PathNodes.Count; i++)
        {
            Nodes.Add(PathNodes[i].transform.position);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        // Draws n-1 segments, so zero or one node draws nothing.
        for(int i = 0; i < Nodes.Count - 1; i++)
        {
            Gizmos.DrawLine(Nodes[i], Nodes[i + 1]);
        }
    }
}
