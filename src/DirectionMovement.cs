using UnityEngine;

/// <summary>
/// Moves a projectile in a straight line along the direction it is given.
/// </summary>
public class DirectionMovement : BaseMovement
{
    public void Init(Vector3 direction)
    {
        base.Init(direction);
        Direction = direction;
    }
}
