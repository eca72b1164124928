/*
 * Shows a modal "processing" overlay with a fading canvas, a spinning ring and a pulsing message,
 * and pauses the game through GameManager while it is up. Show and Hide are meant to pair. Show
 * requests the pause and starts a timeout coroutine. Hide stops that coroutine, releases the
 * pause, and plays a success or failure outro before it deactivates the object. If nothing calls
 * Hide, the coroutine calls Hide(false) itself after 32 seconds. Localized strings are cached in
 * Awake and refreshed on each language change.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProcessingScreen : MonoBehaviour
{
    [SerializeField] CanvasGroup cnvGrp;
    [SerializeField] Image staticCircle;
    [SerializeField] Image rotatingCircle;
    [SerializeField] TextMeshProUGUI msgTxt;
    [SerializeField] Color processingColor;
    [SerializeField] Color successColor;
    [SerializeField] Color failedColor;
    string processingStr;
    string successStr;
    string failedStr;
    /// <summary>
    /// Handle to the running timeout so Hide can cancel it; it is null when no timeout is pending.
    /// </summary>
    Coroutine autoHideRoutine;

    private void Awake()
    {
        UpdateTexts();
        Language.LanguageChangeEvent += UpdateTexts;
    }

    public void UpdateTexts()
    {
        processingStr = Language.Get("AD_PROCESSING");
        successStr = Language.Get("AD_SUCCESS");
        failedStr = Language.Get("AD_FAILED");
    }

    public void Show()
    {
        cnvGrp.alpha = 0;

        // Kills tweens left from an earlier Show or Hide, so the looping fade and rotation do not
        // stack and a pending outro callback cannot deactivate the newly shown panel.
        cnvGrp.DOKill();
        msgTxt.DOKill();
        rotatingCircle.rectTransform.DOKill();

        // The object is activated before StartCoroutine, because Unity cannot start a coroutine on
        // an inactive object.
        gameObject.SetActive(true);
        staticCircle.color = processingColor;
        rotatingCircle.color = processingColor;
        msgTxt.text = processingStr;
        msgTxt.color = processingColor;

        cnvGrp.DOFade(1, 0.4f);
        msgTxt.DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
        // Adds -360 degrees on the local Z axis every 1.5 seconds and restarts, so the ring spins
        // clockwise until its tweens are killed.
        rotatingCircle.rectTransform.DORotate(new Vector3(0,0,-360), 1.5f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Restart);
        autoHideRoutine = StartCoroutine(AutoHide());

        GameManager.Instance.RequestPause(this);
    }

    public void Hide(bool isSuccessful = true)
    {
        if (autoHideRoutine != null)
        {
            StopCoroutine(autoHideRoutine);
            autoHideRoutine = null;
        }
        GameManager.Instance.StopPausing(this);
        
        cnvGrp.DOKill();
        msgTxt.DOKill();
        rotatingCircle.rectTransform.DOKill();

        if (isSuccessful)
        {
            staticCircle.color = successColor;
            rotatingCircle.color = successColor;
            msgTxt.text = successStr;
            // Alpha starts at 0 so the Flash-eased fade to 1 below reveals the result message.
            msgTxt.color = new Color(successColor.r,successColor.g, successColor.b, 0);
        }
        else
        {
            staticCircle.color = failedColor;
            rotatingCircle.color = failedColor;
            msgTxt.text = failedStr;
            msgTxt.color = new Color(failedColor.r, failedColor.g, failedColor.b, 0);
        }

        msgTxt.DOFade(1, 0.5f).SetEase(Ease.Flash);
        // The 0.5 second delay lets the message finish fading in before the whole panel fades out
        // and is deactivated.
        cnvGrp.DOFade(0, 0.5f).SetDelay(0.5f).OnComplete(() => gameObject.SetActive(false));
    }

    private IEnumerator AutoHide()
    {
        WaitForSeconds wait = new WaitForSeconds(32f);

        yield return wait;

        Hide(false);
    }
}
