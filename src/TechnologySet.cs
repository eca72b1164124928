/*
 * Groups TechnologyElement strips under one layout parent. It shows a border only while the list
 * holds any strip and rebuilds the layout after each add or remove. DisableAll and RefreshState
 * enter and leave the window's research confirm mode by toggling its cancel button and forwarding
 * to every strip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TechnologySet : MonoBehaviour
{
    public List<TechnologyElement> techStrips;

    [SerializeField] RectTransform TechStripParent;

    [SerializeField] GameObject techBorder;

    public TMPro.TextMeshProUGUI headerTxt;


    public void AddToList(TechnologyElement strip)
    {
        techStrips.Add(strip);
        strip.GetComponent<RectTransform>().SetParent(TechStripParent);
        // SetParent keeps world scale by default, which can change localScale, so the scale is
        // reset to one.
        strip.GetComponent<RectTransform>().localScale = Vector3.one;

        CheckState();
        RefreshLayout();
    }

    public void RemoveFromList(TechnologyElement strip)
    {
        techStrips.Remove(strip);

        CheckState();
        RefreshLayout();
    }

    public void CheckState()
    {
        if (techStrips.Count > 0)
        {
            techBorder.SetActive(true);
        }
        else
        {
            techBorder.SetActive(false);
        }
    }

    public void RefreshLayout()
    {
        // Rebuilds sizes at once instead of waiting for the next layout pass, so the list is
        // correct in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(TechStripParent);
    }

    public void DisableAll()
    {
        Singleton<TechnologyHandler>.Instance.techWindow.cancelButton.gameObject.SetActive(true);
        for (int i = 0; i < techStrips.Count; i++)
        {
            techStrips[i].Disable();
        }
    }

    public void RefreshState()
    {
        Singleton<TechnologyHandler>.Instance.techWindow.cancelButton.gameObject.SetActive(false);
        for (int i = 0; i < techStrips.Count; i++)
        {
            techStrips[i].Refresh();
        }
    }

    public void ShowNotif()
    {
        for (int i = 0; i < techStrips.Count; i++)
        {
            techStrips[i].ForceNewNotif();
        }
    }
}
