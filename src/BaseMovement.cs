using UnityEngine;

/// <summary>
/// Base of projectile movement: flies along Direction at Speed world units a second, and holds
/// still while the game is paused.
/// </summary>
public abstract class BaseMovement : MonoBehaviour
{
    [SerializeField] protected float Speed;
    protected Vector3 Direction;
    protected float timeSinceSpawn;

    public virtual void Init(params object[] initParams)
    {
        timeSinceSpawn = 0f;
    }

    public virtual void Update()
    {
        if (Singleton<GameManager>.Instance.IsPaused)
            return;
        timeSinceSpawn += Time.deltaTime;
        transform.position += Direction * Speed * Time.deltaTime;
    }

    /// <summary>
    /// Sent by the pool when the projectile goes back; a pooled one stays put until its next Init.
    /// </summary>
    protected virtual void OnDespawned()
    {
        Direction = Vector3.zero;
    }
}
