/*
 * Manages one guide pointer: an optional highlighted duplicate of a target element plus a pooled
 * pointer graphic placed on it. A click on the duplicate's button, or any tap in the non-overlay
 * form, calls Remove. Remove only raises OnDestroyEvent; UIPointerController's handler then calls
 * Destroy to release the objects.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPointer
{
    public delegate void OnDestroy(UIPointer pointerData);

    public RectTransform targetRect;
    public RectTransform linkedPointer;

    private Button actionButton;
    public OnDestroy OnDestroyEvent;

    public void SetTarget(GameObject targetObj, GameObject duplicate, Transform parent)
    {
        // The click listener goes on the duplicate, not the original, so tapping the highlighted
        // copy ends the pointer.
        targetRect = duplicate.GetComponent<RectTransform>();
        actionButton = targetRect.GetComponent<Button>();
        if (actionButton != null)
        {
            actionButton.onClick.AddListener(ButtonTrigger);
            actionButton.interactable = true;
        }

        RectTransform original = targetObj.GetComponent<RectTransform>();

        targetRect.SetParent(parent);
        targetRect.localScale = targetObj.transform.localScale;
        // Anchors, pivot and size are copied from the original so the copy matches its footprint
        // under the new parent.
        targetRect.anchorMax = original.anchorMax;
        targetRect.anchorMin = original.anchorMin;
        targetRect.pivot = original.pivot;
        targetRect.sizeDelta = original.sizeDelta;
        targetRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, original.rect.width);

        FollowOriginal follow = targetRect.gameObject.AddComponent<FollowOriginal>();
        follow.Follow(original);
    }

    private void ButtonTrigger()
    {
        if (actionButton != null)
        {
            actionButton.onClick.RemoveListener(ButtonTrigger);
        }

        Remove();
    }

    public void SetPointer(Transform prefab, Vector3 offset, bool isVertical = false)
    {
        linkedPointer = PoolManager.Pools["UIPool"].Spawn(prefab).GetComponent<RectTransform>();
        // This form parents the pointer to the duplicate. The offset is added in world space after
        // the pointer is placed on the duplicate's position.
        linkedPointer.SetParent(targetRect);
        linkedPointer.pivot = targetRect.pivot;
        linkedPointer.rotation = isVertical ? Quaternion.Euler(0, 0, -90) : Quaternion.identity;
        linkedPointer.position = targetRect.position;
        linkedPointer.localScale = Vector3.one;
        linkedPointer.SetAsLastSibling();
        linkedPointer.gameObject.SetActive(true);
        linkedPointer.position += offset;
    }

    public void SetPointer(Transform prefab, Transform parent, RectTransform target, Vector2 offset, bool isVertical = false)
    {
        linkedPointer = PoolManager.Pools["UIPool"].Spawn(prefab).GetComponent<RectTransform>();
        linkedPointer.SetParent(parent);
        linkedPointer.pivot = target.pivot;
        linkedPointer.rotation = isVertical ? Quaternion.Euler(0, 0, -90) : Quaternion.identity;
        linkedPointer.position = target.position;
        linkedPointer.localScale = Vector3.one;
        linkedPointer.SetAsLastSibling();
        linkedPointer.gameObject.SetActive(true);
        // This form adds the offset to the anchored position instead, and any tap anywhere ends
        // the pointer.
        linkedPointer.anchoredPosition += offset;

        Singleton<InputHandler>.Instance.OnAnyTapEvent += OnTap;
    }

    private void OnTap()
    {
        // Unsubscribing first makes the handler run only once per pointer.
        Singleton<InputHandler>.Instance.OnAnyTapEvent -= OnTap;
        ButtonTrigger();
    }

    public void Remove()
    {
        if (OnDestroyEvent != null)
        {
            OnDestroyEvent(this);
        }

    }

    public void Destroy()
    {
        actionButton = null;
        // Unparenting before the despawn keeps the pooled pointer from being destroyed along with
        // the duplicate it sat under.
        linkedPointer.SetParent(null);
        PoolManager.Pools["UIPool"].Despawn(linkedPointer);
        if (targetRect != null)
        {
            Object.Destroy(targetRect.gameObject);
        }
    }
}
