/*
 * Keeps a list of tech strips under one parent and shows a locked placeholder while that list is
 * empty. Adding or removing a strip rechecks the state. Only a real switch between locked and
 * unlocked toggles the placeholder and asks the technology window to refresh its layout.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TechSet : MonoBehaviour
{
    public List<TechElement> techStrips;

    [SerializeField]
    private RectTransform TechStripParent;

    [SerializeField]
    private LayoutGroup ParentLayoutGroup;

    [SerializeField]
    private LayoutGroup TechLayoutGroup;

    [SerializeField]
    private GameObject lockedState;

    /// <summary>
    /// Starts true, so a set that stays empty never triggers a window refresh; the first strip
    /// added is what flips it.
    /// </summary>
    private bool _locked = true;

    public void AddToList(TechElement strip)
    {
        techStrips.Add(strip);
        // SetParent keeps the world scale by default, which can leave an odd local scale, so the
        // next line resets it to one.
        strip.GetComponent<RectTransform>().SetParent(TechStripParent);
        strip.GetComponent<RectTransform>().localScale = Vector3.one;
        CheckState();
    }

    public void RemoveFromList(TechElement strip)
    {
        techStrips.Remove(strip);
        CheckState();
    }

    private void CheckState()
    {
        if (techStrips.Count > 0)
        {
            ShowUnlockedState();
        }
        else
        {
            ShowLockedState();
        }
    }

    private void ShowLockedState()
    {
        if (_locked)
        {
            return;
        }

        lockedState.SetActive(true);
        Singleton<TechnologyHandler>.Instance.techWindow.RefreshLayout();
        _locked = true;
    }

    private void ShowUnlockedState()
    {
        if (!_locked)
        {
            return;
        }

        lockedState.SetActive(false);
        Singleton<TechnologyHandler>.Instance.techWindow.RefreshLayout();
        _locked = false;
    }

    public void RefreshLayout()
    {
        TechLayoutGroup.gameObject.SetActive(false);
        ParentLayoutGroup.gameObject.SetActive(false);

        // Both groups stay hidden for half a second, and the parent's vertical layout is
        // recomputed before either group is shown again.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            ParentLayoutGroup.SetLayoutVertical();
            ParentLayoutGroup.gameObject.SetActive(true);
            TechLayoutGroup.gameObject.SetActive(true);
        });
    }
}
