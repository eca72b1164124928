/*
 * Shows and hides a UI panel in the way hideMode selects: doing nothing, toggling its
 * CanvasGroup's alpha, interactivity and raycast blocking, or toggling the GameObject itself. Init
 * caches the RectTransform, ScrollRect and CanvasGroup from the same object and then disables the
 * panel. Init therefore has to run before Enable or Disable touch the CanvasGroup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ScrollPanel : MonoBehaviour {

    [HideInInspector] public RectTransform selfRect;
    [HideInInspector] public ScrollRect scroller;
    CanvasGroup canvGrp;
    [SerializeField] PanelDeactivationMode hideMode;

    public void Init () {
        selfRect = GetComponent<RectTransform>();
        scroller = GetComponent<ScrollRect>();
        canvGrp = GetComponent<CanvasGroup>();
        Disable();
    }

    public void Enable () {
        switch (hideMode) {
            case PanelDeactivationMode.None:
                break;
            // In CanvasGroup mode the object stays active, so its scripts and layout keep running
            // while it is invisible and ignores input.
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
    public void Disable () {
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

    public void DeactivateLayout() {
    }

    public void ActivateLayout() {
    }
}
