/*
 * Runs the fleet screen's two scroll areas: a vertical list of upgrade strips and a horizontal row
 * of contextual info and feedback boxes. Strips are instantiated fresh, while boxes are spawned
 * from the "UIPool" pool and reparented under their holders, each added as the last child. Init
 * ties the lock overlay to the player ship reaching level 10 and listens for level changes until
 * that happens. The scroll helpers tween either the normalized horizontal position or the
 * content's anchored Y over 0.15 seconds.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class FleetScroller : MonoBehaviour
{
    [SerializeField] private FleetUpgradeStrip fleetStripPrefab;
    [SerializeField] private Transform fleetShipHolder;
    [SerializeField] private ScrollRect shipScrollRect;
    [SerializeField] private GameObject lockOverlay;

    [SerializeField] private ContextualInfoBox contextualBoxPrefab;
    [SerializeField] private RectTransform boxHolder;
    [SerializeField] private ScrollRect contextualScrollRect;
    
    [SerializeField] private ContextualFeedbackBox contextualFeedbackBoxPrefab;
    [SerializeField] private RectTransform feedbackHolder;

    [SerializeField] private GameObject leftArrow, rightArrow;
    /// <summary>
    /// These are normalized horizontal positions. The left arrow shows from 0.075 upward and the
    /// right arrow up to 0.925, so each arrow hides near its own end of the row.
    /// </summary>
    [SerializeField] private float leftThreshold = 0.075f, rightThreshold = 0.925f;

    [SerializeField] private float stripOffset;

    public FleetShipPanel fleetShipPanel;
    
    public void Init(){

        if(Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel < 10)
        {
            SetLockedOverlay(true);
            // CheckOverlayUnlock removes itself once level 10 is reached, so this subscription
            // lasts only while the overlay is locked.
            Singleton<GameManager>.Instance.PlayerShipObject.LevelData.LevelChangedEvent += CheckOverlayUnlock;
        }
        else
        {
            SetLockedOverlay(false);
        }
        
        // Sets the arrow visibility for the starting content width without waiting for a scroll
        // event.
        OnContextualScrollChange();
    }
    
    #region Scrolling Strip Methods
    
    public FleetUpgradeStrip AddStrip()
    {
        GameObject uiStrip = Instantiate(fleetStripPrefab.gameObject, Vector3.zero, Quaternion.identity, fleetShipHolder);
        uiStrip.transform.SetAsLastSibling();
        return uiStrip.GetComponent<FleetUpgradeStrip>();
    }
    
    public ShipContextualInfoBox AddBox()
    {
        Transform poolObject = PoolManager.Pools["UIPool"].Spawn(contextualBoxPrefab.transform, Vector3.zero, Quaternion.identity);
        // The spawned transform is placed under boxHolder and moved last, so it appears at the end
        // of the horizontal row.
        poolObject.SetParent(boxHolder);
        poolObject.SetAsLastSibling();
        ShipContextualInfoBox uiStrip = poolObject.GetComponent<ShipContextualInfoBox>();
        return uiStrip;
    }
    
    public ContextualFeedbackBox AddFeedbackBox()
    {
        Transform poolObject = PoolManager.Pools["UIPool"].Spawn(contextualFeedbackBoxPrefab.transform, Vector3.zero, Quaternion.identity);
        poolObject.SetParent(feedbackHolder);
        poolObject.SetAsLastSibling();
        ContextualFeedbackBox uiStrip = poolObject.GetComponent<ContextualFeedbackBox>();
        return uiStrip;
    }
    
    public void SnapToLast()
    {
        // Tweens from the current position to 1, the right end of the row, and writes each value
        // back into the scroll rect.
        DOVirtual.Float(contextualScrollRect.horizontalNormalizedPosition, 1f, 0.15f, (f) =>
        {
            contextualScrollRect.horizontalNormalizedPosition = f;
        });
    }
    
    public void SnapToFirst()
    {
        DOVirtual.Float(contextualScrollRect.horizontalNormalizedPosition, 0, 0.15f, (f) =>
        {
            contextualScrollRect.horizontalNormalizedPosition = f;
        });
    }

    public void RefreshLayout()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(shipScrollRect.content);
        LayoutRebuilder.ForceRebuildLayoutImmediate(contextualScrollRect.content);
    }
    #endregion

    public void SetLockedOverlay(bool state)
    {
    }

    private void CheckOverlayUnlock()
    {
        // Uses the same level-10 threshold as Init.
        if (Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel >= 10)
        {
            Singleton<GameManager>.Instance.PlayerShipObject.LevelData.LevelChangedEvent -= CheckOverlayUnlock;
            SetLockedOverlay(false);
        }
    }
    
    #region Fleet Ship Panel

    public void ShowFleetPanel(FleetShip ship)
    {
        fleetShipPanel.Show(ship);
    }
    #endregion


    #region Arrows
    

    public void OnContextualScrollChange()
    {
        // Arrows only matter when the content is wider than the viewport; otherwise both are
        // hidden. For example, at position 0.05 only the right arrow shows, and at 0.5 both show.
        if (contextualScrollRect.content.rect.width > contextualScrollRect.viewport.rect.width)
        {
            leftArrow.SetActive(contextualScrollRect.horizontalNormalizedPosition >= leftThreshold);
            rightArrow.SetActive(contextualScrollRect.horizontalNormalizedPosition <= rightThreshold);
        }
        else
        {
            leftArrow.SetActive(false);
            rightArrow.SetActive(false);
        }
    }
    #endregion

    #region Strip Vertical Scroll

    public void ScrollTo(FleetUpgradeStrip uiComponent)
    {
        // Forces a layout pass first, so the strip positions read below match the current layout.
        Canvas.ForceUpdateCanvases();
        
        RectTransform rectTransform = uiComponent.GetComponent<RectTransform>();
        // Takes the vertical gap, in the scroll rect's local space, between the content's position
        // and the strip. Its Y, plus stripOffset, becomes the content's target anchored Y.
        Vector2 offsetPos = shipScrollRect.transform.InverseTransformPoint(shipScrollRect.content.transform.position) -
                            shipScrollRect.transform.InverseTransformPoint(rectTransform.position);
        // Any running tween on the content is finished first, so the new tween starts from its end
        // position and two tweens do not both drive anchored Y.
        if (DOTween.IsTweening(shipScrollRect.content))
        {
            DOTween.Complete(shipScrollRect.content);
        }

        shipScrollRect.content.DOAnchorPosY(offsetPos.y+stripOffset, 0.15f);
    }

    public void ScrollToStart()
    {
        Canvas.ForceUpdateCanvases();
        
        if (DOTween.IsTweening(shipScrollRect.content))
        {
            DOTween.Complete(shipScrollRect.content);
        }

        // An anchored Y of 0 moves the content back to its starting position.
        shipScrollRect.content.DOAnchorPosY(0, 0.15f);
    }

    #endregion
}
