/*
 * Holds a horizontal strip of equally wide list panels and slides between them, with the same
 * three hide modes as the single panel. SetList tweens scrollArea's anchored X to minus one panel
 * width per index over 0.15 seconds. It then raises TabMenu's menu-state event if anything is
 * subscribed.
 */
using DG.Tweening;
using UnityEngine;

public class ScrollPanelHolder : MonoBehaviour {

    [SerializeField] RectTransform scrollArea;
    [SerializeField] CanvasGroup canvGrp;
    [SerializeField] PanelDeactivationMode hideMode;

    /// <summary>
    /// The width is read from scrollArea's rect on each access, so it follows layout changes.
    /// </summary>
    public float panelWidth { get { return scrollArea.rect.width; } }

    public void Hide () {
        switch (hideMode) {
            case PanelDeactivationMode.None:
                break;
            case PanelDeactivationMode.CanvasGroup:
                canvGrp.alpha = 0;
                canvGrp.interactable = false;
                canvGrp.blocksRaycasts = false;
                break;
            case PanelDeactivationMode.GameobjectActivation:
                gameObject.SetActive(false);
                break;
        }
    }

    public void Show () {
        switch (hideMode) {
            case PanelDeactivationMode.None:
                break;
            case PanelDeactivationMode.CanvasGroup:
                canvGrp.alpha = 1;
                canvGrp.interactable = true;
                canvGrp.blocksRaycasts = true;
                break;
            case PanelDeactivationMode.GameobjectActivation:
                gameObject.SetActive(true);
                break;
        }
    }

    public void SetList (int buttonIndex) {
        // For example, with 400-unit panels, index 2 moves to x = -800 and brings the third panel
        // into view. Index 0 returns to x = 0.
        scrollArea.DOAnchorPosX(-panelWidth * buttonIndex, 0.15f).OnComplete(() => {
            if (TabMenu.OnMenuStateChangedEvent != null) {
                TabMenu.OnMenuStateChangedEvent();
            }
        });
    }
}
