/*
 * Shows guide pointers over UI elements, optionally behind a dark overlay that pauses the game.
 * Each PointAt call shows the controller, builds a UIPointer and keeps it in a list. When a
 * pointer reports removal, it is dropped and destroyed. Removing the last pointer hides the
 * controller and releases any pause it requested.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class UIPointerController : MonoBehaviour
{
    [SerializeField]
    private Image overlay;
    [SerializeField]
    private Transform pointerPrefab;

    public bool isOverlayActive { get; private set; }

    private bool isPauseRequested;

    private System.Collections.Generic.List<UIPointer> activePointers = new System.Collections.Generic.List<UIPointer>();

    public void Show(bool hasOverlay, float opacity = 0.65f)
    {
        if (hasOverlay)
        {
            Singleton<GameManager>.Instance.RequestPause(this);
            isPauseRequested = true;
        }

        overlay.gameObject.SetActive(hasOverlay);
        overlay.color = new Color(0, 0, 0, opacity);

        gameObject.SetActive(true);

        isOverlayActive = hasOverlay;
    }

    public void Hide()
    {
        // Pausing stops only when a pause was requested, matching the request made in Show.
        if (isPauseRequested)
        {
            Singleton<GameManager>.Instance.StopPausing(this);
            isPauseRequested = false;
        }

        gameObject.SetActive(false);
        isOverlayActive = false;

        ClearAllPointers();
    }

    public void PointAt(GameObject targetObj, bool hasOverlay = true, bool isVerical = false, float xOffset = 0)
    {
        PointAt(targetObj, hasOverlay, 0.65f, isVerical, xOffset);
    }

    public void PointAt(GameObject targetObj, bool hasOverlay, float opacity, bool isVerical = false, float xOffset = 0)
    {
        Show(hasOverlay, opacity);

        UIPointer pointer = new UIPointer();
        // Only the overlay form duplicates the target; the copy is then parented under this
        // controller's transform.
        GameObject duplicateObj = hasOverlay ? Instantiate(targetObj, targetObj.transform.position, targetObj.transform.rotation) : null;
        pointer.OnDestroyEvent += OnRemovePointer;

        Vector2 offset = Vector2.zero;
        offset.x = xOffset;
        if (hasOverlay)
        {
            pointer.SetTarget(targetObj, duplicateObj, transform);
            pointer.SetPointer(pointerPrefab, offset, isVerical);
        }
        else
        {
            pointer.SetPointer(pointerPrefab, transform, targetObj.GetComponent<RectTransform>(), offset, isVerical);
        }

        activePointers.Add(pointer);
    }

    public void ClearAllPointers()
    {
        // The loop walks backwards because each Remove calls back into OnRemovePointer, which
        // shrinks the list. The bounds check covers the list shrinking by more than one. The last
        // removal calls Hide, which runs this loop again on an empty list.
        for (int i = activePointers.Count - 1; i >= 0; i--)
        {
            if (i < activePointers.Count)
            {
                activePointers[i].Remove();
            }
        }
    }

    private void OnRemovePointer(UIPointer pointer)
    {
        activePointers.Remove(pointer);
        pointer.OnDestroyEvent -= OnRemovePointer;
        pointer.Destroy();

        // An empty list hides the controller, which also ends the pause if Show requested one.
        if (activePointers.Count == 0)
        {
            Hide();
        }
    }
}
