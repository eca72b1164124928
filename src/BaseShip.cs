/*
 * Abstract ship base: subclasses implement Spawn and Despawn, and HasSpawned is shown read-only in
 * the inspector.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class BaseShip : MonoBehaviour
{
    [ReadOnly]
    [SerializeField]
    public bool HasSpawned = false;

    public abstract void Spawn();
    public abstract void Despawn(bool explode = true);
}
