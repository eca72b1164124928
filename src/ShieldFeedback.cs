/*
 * Plays a shield message for a fixed time and then returns itself to the "FeedbackPool" pool. Show
 * kills any running sequence, hides every graphic, sets the text and builds a short sequence of
 * fades and one shrink. A separate delayed call runs FadeOut after 1 s. FadeOut fades the whole
 * group, and Hide despawns the transform.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using PathologicalGames;

public class ShieldFeedback : MonoBehaviour {

    [SerializeField] CanvasGroup parentCanvas;
    [SerializeField] Image triangle_small;
    [SerializeField] Image triangle_large;
    [SerializeField] Image messageHolder_top;
    [SerializeField] Image messageHolder_bot;
    [SerializeField] Image diagonals;
    [SerializeField] TextMeshProUGUI msg;

    Sequence tween;

    public void Show(string message)
    {
        // Killing the previous sequence lets repeated calls restart the animation from the hidden
        // state set below.
        if(tween!=null)
        {
            tween.Kill();
        }

        parentCanvas.alpha = 1f;
        triangle_small.color = new Color(255, 255, 255, 0);
        triangle_large.color = new Color(255, 255, 255, 0);
        messageHolder_bot.color = new Color(255, 255, 255, 0);
        messageHolder_top.color = new Color(255, 255, 255, 0);
        diagonals.color = new Color(255, 255, 255, 0);
        msg.alpha = 0;
        msg.text = message;
        // Starts at 6x and shrinks to normal size over 0.2–0.7 s.
        triangle_large.rectTransform.localScale = Vector3.one * 6f;

        gameObject.SetActive(true);

        tween = DOTween.Sequence();

        // Appended in order: the small triangle, the bottom holder and the text each fade in over
        // 0.1 s, ending at 0.3 s.
        tween.Append(triangle_small.DOFade(1f, 0.1f));
        tween.Append(messageHolder_bot.DOFade(1f, 0.1f));
        tween.Append(msg.DOFade(1f, 0.1f));

        tween.Insert(0.1f, messageHolder_top.DOFade(1f, 0.1f));
        // 5 yoyo loops of 0.2 s make the triangle blink over 0.15–1.15 s. An odd count ends faded
        // out.
        tween.Insert(0.15f, triangle_small.DOFade(0f, 0.2f).SetLoops(5, LoopType.Yoyo));
        tween.Insert(0.2f, triangle_large.DOFade(1f, 0.1f));
        tween.Insert(0.3f, triangle_large.DOFade(0f, 0.3f));

        tween.Insert(0.2f, triangle_large.rectTransform.DOScale(Vector3.one, 0.5f));

        tween.Insert(0.25f, triangle_large.DOFade(0f, 0.2f));

        tween.Insert(0.2f, diagonals.DOFade(1f, 0.1f));

        // This delay is separate from the sequence, so killing the sequence does not cancel it.
        DOVirtual.DelayedCall(1f, FadeOut);
    }
    
    void FadeOut()
    {
        parentCanvas.DOFade(0f, 0.2f).OnComplete(Hide);
    }

    void Hide()
    {
        parentCanvas.alpha = 0f;
        PoolManager.Pools["FeedbackPool"].Despawn(transform);
    }
}
