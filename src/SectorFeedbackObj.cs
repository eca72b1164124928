/*
 * Shows a "Travelling to Galaxy" panel. ShowFeedback resets alphas and the image position, fills
 * in the texts, reads the galaxy level from the EnemyShipManager singleton and starts the entry
 * animation. The panel stays visible until FadeOut is called from outside. FadeOut fades the
 * holder, and its completion kills the entry sequence and deactivates the object.
 */
using UnityEngine;
using PathologicalGames;
using TMPro;
using UnityEngine.UI;
using PathCreation;
using DG.Tweening;

public class SectorFeedbackObj : MonoBehaviour
{

    [SerializeField] CanvasGroup holder;
    [SerializeField] Image location;
    [SerializeField] TextMeshProUGUI titleMsg;
    [SerializeField] TextMeshProUGUI locationName;
    [SerializeField] TextMeshProUGUI description;

    [SerializeField] CanvasGroup messageHolder;

    [SerializeField] float targetY;

    [SerializeField] Vector2 defaultLocation;

    Sequence tween;

    public void ShowFeedback(Sprite locationImg,string locationID,string desc)
    {
        holder.alpha = 1;
        messageHolder.alpha = 0f;
        location.rectTransform.anchoredPosition = defaultLocation;

        location.sprite = locationImg;
        location.color = new Color(255,255,255,0f);

        // The galaxy level comes from the current level data at the moment of the call.
        titleMsg.text = "Travelling to <color=#FFFFFF><b>Galaxy " +
            "</color><color=#FFAE00>"+ Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel +"</color></b>";
        locationName.text = locationID;
        description.text = desc;
        gameObject.SetActive(true);

        StartAnimation();
    }

    void StartAnimation()
    {
        tween = DOTween.Sequence();

        tween.Append(messageHolder.DOFade(1f, 0.2f));
        tween.Append(location.DOFade(1f, 0.3f));
        // Inserted at 0.2 s, so the slide to targetY runs at the same time as the image fade-in
        // over 0.2–0.5 s.
        tween.Insert(0.2f, location.rectTransform.DOAnchorPosY(targetY,0.3f));
    }

    /// <summary>
    /// Must follow ShowFeedback, because onComplete kills the sequence that ShowFeedback created.
    /// </summary>
    public void FadeOut()
    {
        holder.DOFade(0f, 0.5f).OnComplete(onComplete);
    }

    void onComplete()
    {
       
        tween.Kill();

        gameObject.SetActive(false);

    }

}
