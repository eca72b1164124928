/*
 * Stacks the child background sprites upward from the bottom of the main camera's view. It then
 * finds how far the object can move down while the top sprite still reaches above the camera.
 * ScrollTo interpolates between the start and that limit, so Init must run first and at least one
 * child is needed.
 */
using UnityEngine;

public class StarMapBG : MonoBehaviour
{
    private SpriteRenderer[] childBgs;
    private int childCount;
    private float spriteHeight;
    private Camera cam;
    private Vector3 minPos;
    private Vector3 maxPos;
    [SerializeField] private bool scaleWithScreenSize = true;


    void Awake()
    {
    }

    public void Init()
    {
        if (scaleWithScreenSize)
        {
            float screenAspect = UIManager.Instance.screenAspect;
            // Narrower screens get larger backgrounds: 16:9 (about 1.78) keeps 1, 3:2 gives 1.25,
            // and 4:3 gives 1.4.
            if (screenAspect >= 1.7f)
            {
                transform.localScale = Vector3.one;
            }
            else if (screenAspect >= 1.5f)
            {
                transform.localScale = Vector3.one * 1.25f;
            }
            else
            {
                transform.localScale = Vector3.one * 1.4f;
            }
        }

        childCount = transform.childCount;
        childBgs = new SpriteRenderer[childCount];

        for (int i = 0; i < childCount; i++)
        {
            childBgs[i] = transform.GetChild(i).GetComponent<SpriteRenderer>();
        }

        cam = Camera.main;

        spriteHeight = childBgs[0].bounds.size.y;

        //Set sprites on ground
        Vector3 pos = Vector3.zero;
        pos.y = cam.BoundsMin().y + spriteHeight * 0.5f;
        for (int i = 0; i < childCount; i++)
        {
            childBgs[i].transform.position = pos;
            pos.y += spriteHeight;
        }

        //Find starting pos and ending pos
        minPos = transform.position;
        maxPos = minPos;
        // Steps down by 0.1 until the top sprite's upper edge reaches the camera's top edge, then
        // steps back once so it stays just above it.
        while (childBgs[childCount - 1].transform.position.y + spriteHeight * 0.5f > cam.BoundsMax().y)
        {
            maxPos.y -= 0.1f;
            transform.position = maxPos;
        }

        maxPos.y += 0.1f;
        transform.position = maxPos;
    }

    /// <summary>
    /// Move bg to pos between minPos and maxPos, depending on percent
    /// </summary>
    public void ScrollTo(float percent)
    {
        transform.position = Vector3.Lerp(minPos, maxPos, percent);
    }
}
