/*
 * Plays a pooled banner animation for one game event. ShowFeedback picks the text, the icons and
 * the screen position for the given FeedbackType, resets every animated element to its start
 * state, and then builds one DOTween Sequence that it stores in tweener. The final fade-out of
 * that sequence calls onComplete, which kills the sequence and despawns this transform into the
 * "UIPool" pool, so the object is expected to come from that pool. isPlaying reads the stored
 * sequence and returns false before the first show.
 */
using DG.Tweening;
using UnityEngine;
using FenroNia;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;


public class FeedbackObj : MonoBehaviour
{
    public RectTransform leftHolder;
    public RectTransform rightHolder;

    public Image leftIcon;
    public Image rightIcon;
    public Image scalingIcon;
    public TextMeshProUGUI feedbackMsg;
    public TextMeshProUGUI additionalInfoMsg;

    public CanvasGroup objCanvasGroup;
    public CanvasGroup msgHolder;

    public GameObject InfoHolder;

    /// <summary>
    /// Start positions of the two side holders, restored on every show so a reused object slides in
    /// from the same place.
    /// </summary>
    public Vector2 defaultLeftPos;
    public Vector2 defaultRightPos;

    /// <summary>
    /// Anchored positions for the whole banner. Some types share one: SectorLoading and DataReward
    /// both use laserPosition.
    /// </summary>
    public Vector2 bossPosition;
    public Vector2 laserPosition;
    public Vector2 goldPosition;
    public Vector2 sectorPosition;

    public Sprite bossImg;
    public Sprite laserImg;
    public Sprite novaImg;
    public Sprite sectorImg;
    public Sprite researchImg;
    public Sprite expedetionImg;

    /// <summary>
    /// Sequence of the current show. Each ShowFeedback call replaces it, and onComplete kills it.
    /// </summary>
    Sequence tweener;
    
    public bool isPlaying
    {
        get
        {
            return tweener == null ? false : tweener.IsPlaying();
        }
    }

    /// <summary>
    /// msg is used only by GoldReward, GoldBossKill and DataReward, as the amount on the second
    /// info line. With the default "", that line shows only its markup.
    /// </summary>
    public void ShowFeedback(FeedbackType feedback,string msg="")
    {
        gameObject.SetActive(true);

        // There is no default branch, so a type not listed keeps the previous text, sprites and
        // position, but it is still animated below.
        switch(feedback)
        {
            case FeedbackType.BossKill:
                feedbackMsg.text = Language.Get("FEEDBACK_BOSS");
                InfoHolder.SetActive(false);

                leftIcon.sprite = bossImg;
                rightIcon.sprite = bossImg;
                scalingIcon.sprite = bossImg;

                GetComponent<RectTransform>().anchoredPosition = bossPosition;
                break;

            case FeedbackType.SuperLaser:
                feedbackMsg.text = Language.Get("FEEDBACK_LASER");
                InfoHolder.SetActive(false);

                leftIcon.sprite = laserImg;
                rightIcon.sprite = laserImg;
                scalingIcon.sprite = laserImg;

                GetComponent<RectTransform>().anchoredPosition = laserPosition;
                break;

            case FeedbackType.GoldReward:
                feedbackMsg.text = Language.Get("FEEDBACK_NOVA");
                // Rich text: the localized label at size 25, then on a new line the bold amount in
                // gold.
                additionalInfoMsg.text = "<size=25>"+ Language.Get("FEEDBACK_GOLD_GAIN") + "</size>\n<b><color=#F0B956FF> " +msg+"</color> </b>";
                InfoHolder.SetActive(true);

                leftIcon.sprite = novaImg;
                rightIcon.sprite = novaImg;
                scalingIcon.sprite = novaImg;

                GetComponent<RectTransform>().anchoredPosition = goldPosition;
                break;

            case FeedbackType.SectorClear:
                feedbackMsg.text = Language.Get("BANNER_SECTOR");
                InfoHolder.SetActive(false);

                leftIcon.sprite = sectorImg;
                rightIcon.sprite = sectorImg;
                scalingIcon.sprite = sectorImg;

                GetComponent<RectTransform>().anchoredPosition = sectorPosition;
                break;

            case FeedbackType.SectorLoading:
                feedbackMsg.text = Language.Get("INTRO_LOADING") + "...";
                InfoHolder.SetActive(false);

                leftIcon.sprite = bossImg;
                rightIcon.sprite = bossImg;
                scalingIcon.sprite = bossImg;

                GetComponent<RectTransform>().anchoredPosition = laserPosition;
                break;

            case FeedbackType.GoldBossKill:
                feedbackMsg.text = Language.Get("FEEDBACK_GOLDBOSS");
                // Same layout as GoldReward, with a gold "10x" placed in front of the label.
                additionalInfoMsg.text = "<color=#F0B956FF>10x </color><size=25>"+ Language.Get("FEEDBACK_GOLD_GAIN") + "</size>\n<b><color=#F0B956FF> " + msg + "</color> </b>";
                InfoHolder.SetActive(true);

                leftIcon.sprite = novaImg;
                rightIcon.sprite = novaImg;
                scalingIcon.sprite = novaImg;

                GetComponent<RectTransform>().anchoredPosition = goldPosition;
                break;

            case FeedbackType.DataReward:
                feedbackMsg.text = Language.Get("FEEDBACK_DATA");
                additionalInfoMsg.text = "<size=25>" + Language.Get("FEEDBACK_DATA_GAIN") + "</size>\n<b><color=#42EFFFFF> " + msg + "</color> </b>";
                InfoHolder.SetActive(true);

                leftIcon.sprite = researchImg;
                rightIcon.sprite = researchImg;
                scalingIcon.sprite = researchImg;

                GetComponent<RectTransform>().anchoredPosition = laserPosition;
                break;

            case FeedbackType.ExpedetionComplete:
                feedbackMsg.text = Language.Get("BANNER_SECTOR");
                InfoHolder.SetActive(false);

                leftIcon.sprite = expedetionImg;
                rightIcon.sprite = expedetionImg;
                scalingIcon.sprite = expedetionImg;

                GetComponent<RectTransform>().anchoredPosition = sectorPosition;
                break;
        }


        // Alphas, positions, tint and scale are reset before the sequence is built, because a
        // despawned object keeps whatever state its last show left it in.
        tweener = DOTween.Sequence();
        msgHolder.alpha = 0f;
        objCanvasGroup.alpha = 1f;
        scalingIcon.color = Color.white;
        leftHolder.anchoredPosition = defaultLeftPos;
        rightHolder.anchoredPosition = defaultRightPos;
        scalingIcon.rectTransform.localScale = Vector3.one;

        // Appended steps run one after another: the left holder moves to world X 0 over 0–0.15 s,
        // then the message fades in over 0.15–0.9 s. The reset above uses anchoredPosition, but
        // this move targets world position.
        tweener.Append(leftHolder.DOMoveX(0f, 0.15f).SetEase(Ease.Flash));
        tweener.Append(msgHolder.DOFade(1f, 0.75f));
        // The delay counts from the end of the message fade at 0.9 s. GoldReward fades out over
        // 1.5–1.65 s; GoldBossKill over 1.9–2.05 s; SectorClear over 2.2–2.45 s; DataReward over
        // 2.2–2.6 s; all other types over 1.45–1.55 s.
        if(feedback == FeedbackType.GoldReward)
        {
            tweener.Append(objCanvasGroup.DOFade(0f,0.15f).SetDelay(0.6f).OnComplete(onComplete));
        }else if(feedback == FeedbackType.GoldBossKill)
        {
            tweener.Append(objCanvasGroup.DOFade(0f, 0.15f).SetDelay(1f).OnComplete(onComplete));
        }else if(feedback == FeedbackType.SectorClear)
        {
            tweener.Append(objCanvasGroup.DOFade(0f, 0.25f).SetDelay(1.3f).OnComplete(onComplete));
        }else if(feedback == FeedbackType.DataReward)
        {
            tweener.Append(objCanvasGroup.DOFade(0f, 0.4f).SetDelay(1.3f).OnComplete(onComplete));
        }
        else
        {
            tweener.Append(objCanvasGroup.DOFade(0f, 0.1f).SetDelay(0.55f).OnComplete(onComplete));
        }
        

        // Insert times are absolute from the start of the sequence. The right holder moves
        // together with the left one, and the icon grows to 5x while fading out over 0.3–0.9 s.
        tweener.Insert(0f, rightHolder.DOMoveX(0f, 0.15f).SetEase(Ease.Flash));
        tweener.Insert(0.3f, scalingIcon.rectTransform.DOScale(Vector3.one * 5, 0.5f));
        tweener.Insert(0.3f, scalingIcon.DOFade(0f, 0.6f));
        if (feedback == FeedbackType.GoldReward || feedback == FeedbackType.GoldBossKill)
        {
            // A 5 s vertical move of the whole banner to world Y 50, or to -50 for SectorClear and
            // DataReward, starting at a time set by the type.
            tweener.Insert(2f, GetComponent<RectTransform>().DOMoveY(50f,5f).SetEase(Ease.OutExpo));
        }else if(feedback == FeedbackType.SectorClear)
        {
            tweener.Insert(2.3f, GetComponent<RectTransform>().DOMoveY(-50f, 5f).SetEase(Ease.OutExpo));
        }else if(feedback == FeedbackType.DataReward)
        {
            tweener.Insert(2.7f, GetComponent<RectTransform>().DOMoveY(-50f, 5f).SetEase(Ease.OutExpo));
        }
        else
        {
            tweener.Insert(1.5f, GetComponent<RectTransform>().DOMoveY(50f, 5f).SetEase(Ease.OutExpo));
        }

        if(feedback == FeedbackType.SuperLaser)
        {
            // Shake for 0.4 s with strength 17, vibrato 50 and randomness 90, no snapping, fading
            // out.
            tweener.Insert(0.3f, feedbackMsg.rectTransform.DOShakePosition(0.4f,17f,50,90f,false,true));
        }


        
    }

    /// <summary>
    /// Runs when the fade-out tween finishes. Killing the sequence stops its later inserted tweens
    /// before the pool hands this object out again.
    /// </summary>
    void onComplete()
    {

        tweener.Kill();

        

        PoolManager.Pools["UIPool"].Despawn(transform);
    }
}
