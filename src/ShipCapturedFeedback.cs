/*
 * Shows a captured-ship notice with its icon, localized name and lost fleet damage, then fades it
 * out and deactivates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShipCapturedFeedback : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup parentCanvas;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private TMPro.TextMeshProUGUI shipName;
    [SerializeField]
    private TMPro.TextMeshProUGUI dpsLoss;
    [SerializeField]
    private RectTransform selfRect;

    private Vector2 defaultPos = Vector2.zero;

    public void Show(Sprite ship, string name, double dpsLost)
    {
        // The first call records the resting position, and every call starts from it. A resting
        // position of exactly zero is read again on each call.
        if (defaultPos == Vector2.zero)
        {
            defaultPos = selfRect.anchoredPosition;
        }

        selfRect.anchoredPosition = defaultPos;

        parentCanvas.alpha = 0;

        icon.sprite = ship;
        shipName.text = Language.Get(name);
        dpsLoss.text = "-" + dpsLost.DoubleToFormattedString() + " fleet damage";

        gameObject.SetActive(true);

        parentCanvas.DOFade(1, 0.25f);
        // The rise lasts 7 s, but the fade-out ends about 3.2 s in, and its completion kills the
        // rise that is still running.
        selfRect.DOAnchorPosY(100, 7).SetRelative(true);
        parentCanvas.DOFade(0, 0.2f).SetDelay(3f).OnComplete(() => { gameObject.SetActive(false); selfRect.DOKill(); });

    }
}
