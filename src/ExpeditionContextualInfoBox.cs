/*
 * Changes the info box state like its base class, then asks the expedition bottom panel to refresh
 * its layout.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ExpeditionContextualInfoBox : ContextualInfoBox
{
    public override void SetState(bool newState)
    {
        base.SetState(newState);
        
        Singleton<ExpeditionManager>.Instance.BottomPanelObject.RefreshLayout();
    }
}
