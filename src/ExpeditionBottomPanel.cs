/*
 * Manages the expedition screen's bottom area: captain strips spawned from the "UIPool" pool into
 * a vertical scroll list, and contextual info boxes spawned into a horizontal scroll list. It also
 * holds the lock overlays and the distance label that other code toggles. Strips are tracked so
 * they can be despawned together, but boxes are not tracked here. Both scroll helpers tween the
 * content rather than jumping, and they first update or rebuild layout so positions are current.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using PathologicalGames;

public class ExpeditionBottomPanel : MonoBehaviour
{
    #region Top-Panel Variables
    [SerializeField] private CaptainStrip captainStripPrefab;
    [SerializeField] private RectTransform stripHolder;
    [SerializeField] private ScrollRect scrollView;
    #endregion

    #region Bottom-Panel Variables
    [SerializeField] private ContextualInfoBox contextualBoxPrefab;
    [SerializeField] private ScrollRect contextualScrollView;
    [SerializeField] private RectTransform boxHolder;
    #endregion

    #region Shared Variables
    [SerializeField] private float stripOffset;
    #endregion

    public GameObject lockOverlay;
    public GameObject contextualLockOverlay;
    public TMPro.TextMeshProUGUI distanceTravelled;

    /// <summary>
    /// Holds only strips spawned by AddCaptainStrip and not yet removed; RemoveStrip and
    /// RemoveAllAvailableStrips keep it in step with the pool.
    /// </summary>
    private List<CaptainStrip> availableStrips = new List<CaptainStrip>();

    public CaptainStrip AddCaptainStrip(Captain captainObject)
    {
        // Spawned strips are added to availableStrips here, so RemoveAllAvailableStrips
        // despawns every strip this panel has spawned.
        Transform strip_obj = PoolManager.Pools["UIPool"].Spawn(captainStripPrefab.transform, Vector3.zero, Quaternion.identity);
       
        strip_obj.SetParent(stripHolder);
        strip_obj.SetAsLastSibling();

        CaptainStrip ui_component = strip_obj.GetComponent<CaptainStrip>();
        ui_component.SetParams(captainObject);
        availableStrips.Add(ui_component);

        return ui_component;
    }

    public void RemoveStrip(CaptainStrip strip)
    {
        availableStrips.Remove(strip);
        PoolManager.Pools["UIPool"].Despawn(strip.transform);
    }

    public ExpeditionContextualInfoBox AddBox()
    {
        Transform box_obj = PoolManager.Pools["UIPool"].Spawn(contextualBoxPrefab.transform, Vector3.zero, Quaternion.identity);

        box_obj.SetParent(boxHolder);
        box_obj.SetAsLastSibling();

        // The box is not recorded in any list, so RemoveAllAvailableStrips leaves spawned boxes in
        // place.
        ExpeditionContextualInfoBox ui_component = box_obj.GetComponent<ExpeditionContextualInfoBox>();
        
        return ui_component;
    }

    public void RemoveAllAvailableStrips()
    {
        // Despawns every tracked strip before clearing the list; on an empty list nothing is
        // despawned.
        for (int i = availableStrips.Count, loop = 0; loop < i; loop++)
        {
            PoolManager.Pools["UIPool"].Despawn(availableStrips[loop].transform);
        }

        availableStrips.Clear();
    }

    public void ScrollTo(CaptainStrip uiComponent)
    {
        // Forces a layout pass so the strip's world position reflects any strip just added or
        // resized.
        Canvas.ForceUpdateCanvases();

        RectTransform rectTrans = uiComponent.GetComponent<RectTransform>();

        // The strip's offset from the content, measured in the scroll view's local space;
        // stripOffset is added on top when tweening.
        Vector2 target_position = scrollView.transform.InverseTransformPoint(scrollView.content.position) - scrollView.transform.InverseTransformPoint(rectTrans.position);

        // Completing a running scroll tween first stops two tweens from driving the content at
        // once; the old tween jumps to its end value.
        if (DOTween.IsTweening(scrollView.content))
        {
            DOTween.Complete(scrollView.content);
        }

        scrollView.content.DOAnchorPosY(target_position.y + stripOffset, 0.15f);
    }

    public void RefreshLayout()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(contextualScrollView.content);
    }

    public void SnapToFirst()
    {
        // Tweens the horizontal scroll from its current value to 0, the left edge, over 0.15 s.
        DOVirtual.Float(contextualScrollView.horizontalNormalizedPosition, 0, 0.15f, ((f) =>
        {
            contextualScrollView.horizontalNormalizedPosition = f;

        }));
    }
}
