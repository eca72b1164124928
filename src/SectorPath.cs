/*
 * A MonoBehaviour that exposes a public DrawPath method with an empty body.
 */
using UnityEngine;

public class SectorPath : MonoBehaviour
{
    public void DrawPath()
    {
    }
}
