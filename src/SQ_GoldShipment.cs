/*
 * Scripted quest that enters Intro once the enemy level reaches the shop's gold shipment
 * requirement. When Active, it waits for the bottom panel and then leads the player through three
 * pointers: the shop button, the first shop item's action button and the popup's action button.
 */
using System.Collections;
using UnityEngine;

public class SQ_GoldShipment : Q_UseShopItem
{
    protected override void CheckForActivation()
    {
        base.CheckForActivation();

        // With a requirement of 50, level 49 waits for increments and the step to 50 enters Intro;
        // level 50 or more enters at once.
        if (Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel >= Singleton<ShopManager>.Instance.Config.GoldShipmentDistanceRequirement)
        {
            SetState(QuestState.Intro);
        }
        else
        {
            Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent += LevelChanged;
        }
    }
    
    #region Listens

    private void LevelChanged(int amt)
    {
        if (Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel >= Singleton<ShopManager>.Instance.Config.GoldShipmentDistanceRequirement)
        {
            Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent -= LevelChanged;
            SetState(QuestState.Intro);
        }
    }

    #endregion

    #region Logic

    protected override void StartQuest()
    {
        base.StartQuest();
        StartCoroutine(WaitForBottomPanel());
    }

    protected override void HandleUIPointer()
    {
        Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<UIManager>.Instance.bottomPanel.tabMenu.shopBtn);
        StartCoroutine(WaitForShopWindow());
    }

    /// <summary>
    /// Marks shop item 0 as a free gold shipment before the window is seen. If the window is
    /// closed, it waits for it plus 0.3 seconds, then points at that item's button and starts
    /// waiting for the popup.
    /// </summary>
    private IEnumerator WaitForShopWindow()
    {
        Singleton<ShopManager>.Instance.ShopItems[0].UIComponent.SetFreeGoldShipment();
        if (!Singleton<ShopManager>.Instance.shopWindow.isOnScreen)
        {
            yield return new WaitUntil(() => Singleton<ShopManager>.Instance.shopWindow.isOnScreen);
            yield return new WaitForSeconds(0.3f);
        }

        Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<ShopManager>.Instance.ShopItems[0].UIComponent.ActionButton.gameObject, true, true);
        
        StartCoroutine(WaitForShopPopup());
    }

    /// <summary>
    /// Waits for the popup in the same way, 0.3 seconds after it opens, and then points at its
    /// action button.
    /// </summary>
    private IEnumerator WaitForShopPopup()
    {
        if (!Singleton<ShopManager>.Instance.shopWindow.popup.isOnScreen)
        {
            yield return new WaitUntil(() => Singleton<ShopManager>.Instance.shopWindow.popup.isOnScreen);
            yield return new WaitForSeconds(0.3f);
        }

        Singleton<UIManager>.Instance.pointerHandler.PointAt(Singleton<ShopManager>.Instance.shopWindow.popup.actionButton.gameObject, true, true);
    }

    #endregion
}
