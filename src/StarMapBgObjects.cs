using UnityEngine;

public class StarMapBgObjects : MonoBehaviour
{
    private SpriteRenderer[] childObjs;

    [SerializeField] private Vector3 minPos;
    [SerializeField] private Vector3 maxPos;

    void Awake()
    {
    }

    void Start()
    {
    }

    /// <summary>
    /// Move bg to pos between minPos and maxPos, depending on percent
    /// </summary>
    public void ScrollTo(float percent)
    {
        // Lerp clamps percent to between 0 and 1, so the position never leaves the serialized
        // range.
        transform.position = Vector3.Lerp(minPos, maxPos, percent);
    }
}
