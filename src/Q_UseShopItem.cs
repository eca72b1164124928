/// <summary>
/// Counts uses of one shop item. SetParams stores the item, and StartQuest subscribes ShopItemUsed
/// to the used event on the item's UI component. Each use adds one and calls QuestTrigger, and
/// FinishQuest and DiscardQuest unsubscribe. HandleUIPointer opens the shop window if needed and
/// points at the item's action button.
/// </summary>
public class Q_UseShopItem : QuestBase
{
    public ShopItem shopItemToCheck;

    public Q_UseShopItem()
    {
    }

    protected override void DiscardQuest()
    {
        this.shopItemToCheck.UIComponent.OnShipItemUsedEvent -= new ShopBox.OnShipItemUsed(this.ShopItemUsed);
        base.DiscardQuest();
    }

    protected override void FinishQuest()
    {
        this.shopItemToCheck.UIComponent.OnShipItemUsedEvent -= new ShopBox.OnShipItemUsed(this.ShopItemUsed);
        base.FinishQuest();
    }

    protected override void HandleUIPointer()
    {
        if (!Singleton<UIManager>.Instance.bottomPanel.isOnScreen)
        {
            return;
        }
        // A closed shop window is shown, and WindowOpened is queued to run this method again when
        // it opens. Only then does the pointer go to the item's button.
        if (!Singleton<ShopManager>.Instance.shopWindow.isOnScreen)
        {
            Singleton<ShopManager>.Instance.shopWindow.Show();
            Singleton<ShopManager>.Instance.shopWindow.OnOpen += new UIWindow.WindowOpen(this.WindowOpened);
            return;
        }
        Singleton<UIManager>.Instance.pointerHandler.PointAt(this.shopItemToCheck.UIComponent.ActionButton.gameObject, false, false, 0f);
    }

    protected void WindowOpened()
    {
        this.HandleUIPointer();
        // Removing the handler after the first opening stops later openings from moving the
        // pointer.
        Singleton<ShopManager>.Instance.shopWindow.OnOpen -= new UIWindow.WindowOpen(this.WindowOpened);
    }

    public void SetParams(QuestData questData, params object[] customData)
    {
        if (customData.Length > 0)
        {
            // A non-ShopItem argument becomes null, and StartQuest reaches through
            // shopItemToCheck.UIComponent, so both must exist before the quest starts.
            this.shopItemToCheck = customData[0] as ShopItem;
        }
        base.SetParams(questData);
    }

    private void ShopItemUsed()
    {
        this._currentProgress = this._currentProgress + 1;
        this.QuestTrigger();
    }

    protected override void StartQuest()
    {
        this.shopItemToCheck.UIComponent.OnShipItemUsedEvent += new ShopBox.OnShipItemUsed(this.ShopItemUsed);
        base.StartQuest();
    }

}
