// Stand-in for 2D Toolkit's sprites and sprite collections: blank components that keep the sprite id, colour, flips and definitions.
using System;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] private tk2dSpriteCollectionData collection;
    [SerializeField] private int _spriteId;
    [SerializeField] private Color _color = Color.white;
    public bool FlipX;
    public bool FlipY;

    public event Action<tk2dBaseSprite> SpriteChanged;

    public tk2dSpriteCollectionData Collection => collection;

    public int spriteId => _spriteId;

    public Color color
    {
        get => _color;
        set => _color = value;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
    // Without the art, a collection holds one blank sprite (id 0).
    public tk2dSpriteDefinition[] spriteDefinitions = { new tk2dSpriteDefinition() };
}

[Serializable]
public class tk2dSpriteDefinition
{
    public Vector3[] positions = new Vector3[0];
    public Vector2[] uvs = new Vector2[0];

    // The sprites carry no trimming here, so the untrimmed bounds are the bounds of the mesh positions.
    public Bounds GetUntrimmedBounds()
    {
        if (positions.Length == 0)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }
        Vector3 min = positions[0], max = positions[0];
        foreach (Vector3 p in positions)
        {
            min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
            max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
        }
        return new Bounds((min + max) * 0.5f, max - min);
    }
}
