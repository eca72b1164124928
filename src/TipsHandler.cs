/*
 * Shows a random localized tip and replaces it with another at a fixed interval. Each
 * ShowRandomTip starts a coroutine that waits TipShuffleTimer seconds and calls ShowRandomTip
 * again, and StopTips stops the chain.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using MEC;


public class TipsHandler : MonoBehaviour
{
    [SerializeField] int totalTips;
    [SerializeField] float TipShuffleTimer;
    [SerializeField] GameObject infoImg;
    [SerializeField] TextMeshProUGUI tipsText;

    private Coroutine tipRoutine;

    public void ShowRandomTip()
    {
        // Integer Random.Range excludes the maximum, so ids run from 1 to totalTips - 1.
        int id = Random.Range(1, totalTips);
        infoImg.gameObject.SetActive(true);
        tipsText.text = Language.Get("TIP_" + id);
        // The handle is replaced on each step, so StopTips always stops the pending one.
        tipRoutine = StartCoroutine(ShowNextTip());
    }
    public void StopTips()
    {
        if (tipRoutine != null)
        {
            StopCoroutine(tipRoutine);
            tipRoutine = null;
        }
    }
    IEnumerator ShowNextTip()
    {
        WaitForSeconds wait = new WaitForSeconds(TipShuffleTimer);

        yield return wait;

        ShowRandomTip();
    }
    public void Destroy()
    {
        infoImg = null;
        tipsText = null;
    }
}
