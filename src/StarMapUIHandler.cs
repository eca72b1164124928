/*
 * Builds and drives a scrolling star map of sectors. Init creates one strip per configured sector,
 * with a path piece between neighbours. Load and RefreshStripStates mark each strip complete,
 * ongoing or locked from the saved galaxy level. Show opens the window either as a scripted
 * first-run scroll or by jumping to the last seen sector. AdvanceSector queues each newly reached
 * sector in pendingUnlocks; after the open animation, DelayedScroll scrolls to the first queued
 * sector, plays its unlock and flies the player ship there. Closing hands control back to
 * gameplay, where currentSectorIndex equal to the sector count stands for having passed the last
 * sector.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;

/// <summary>
/// Strips get Complete below the current sector index, OnGoing at it and Locked above it.
/// </summary>
public enum SectorState
{
    Complete,
    OnGoing,
    Locked,
    None
}

public class StarMapUIHandler : UIWindow
{
    public StarMapConfig Config;

    [SerializeField] RectTransform stripPrefab;
    [SerializeField] List<RectTransform> pathPrefabs;
    [SerializeField] RectTransform stripHolder;
    [SerializeField] ScrollRect scroller;
    [SerializeField] Image scrollingInputChecker;
    [SerializeField] Button playBtn;
    [SerializeField] TextMeshProUGUI playBtnTxt;

    [SerializeField] GameObject starMapBG;
    [SerializeField] GameObject finalObj, finalBoss, unchartedTerritory;
    [SerializeField] RectTransform finalEntryPoint;

    [SerializeField] Image playerShip;
    [SerializeField] RectTransform homePlanet;

    [SerializeField] float scrollOffset;

    [SerializeField] StarMapBG bgScroller;
    [SerializeField] StarMapBgObjects[] bgObjectsScrollers;
    /// <summary>
    /// World-space height of the centre reference transform, read fresh on each access.
    /// </summary>
    public float center
    {
        get
        {
            return _centreReference.position.y;
        }
    }

    /// <summary>
    /// One strip per configured sector, in config order, so a list index equals a sector index.
    /// </summary>
    List<SectorStrip> listItems;
    /// <summary>
    /// Shuffled path prefab indices, drained one per created path and refilled when empty.
    /// </summary>
    Queue<int> paths;

    [SerializeField] CanvasGroup cnvGrp;
    [SerializeField] CanvasGroup scrollerCanvas;
    int currentSectorIndex;
    public int unlockedSectors { get { return allTime_unlockedSectors; } }
    /// <summary>
    /// True once the current sector index is no higher than the highest index recorded in
    /// maxGalaxyIndex.
    /// </summary>
    public bool isCurrentSectorSeen { get { return currentSectorIndex <= maxGalaxyIndex; } }
    [SerializeField] AnimationCurve shipTransitionCurve;

    int allTimeArea;
    /// <summary>
    /// Zero-based sector index derived from the best distance ever reached, so it can be ahead of
    /// the current sector.
    /// </summary>
    int allTime_unlockedSectors;
    int sectorCount;

    /// <summary>
    /// Set by Show; decides whether closing spawns the next ship and whether analytics and
    /// interstitials fire.
    /// </summary>
    bool isForced;

    public Color LockedColor;
    public Vector2 scaleRanges = new Vector2(0.75f, 1.25f);
    public float steps = 20f;

    /// <summary>
    /// Sector indices reached by AdvanceSector but not yet shown; may hold sectorCount when the
    /// last sector is passed.
    /// </summary>
    List<int> pendingUnlocks = new List<int>();

    /// <summary>
    /// -1 means no sector has been visited, which scrolls to the bottom and places the ship at the
    /// first strip.
    /// </summary>
    int lastSeenSector = -1;
    /// <summary>
    /// Highest current sector index recorded; decides whether a reached sector still needs its
    /// unlock effect.
    /// </summary>
    int maxGalaxyIndex = -1;
    [SerializeField] private Transform _centreReference;

    public void Init()
    {
        listItems = new List<SectorStrip>();
        paths = new Queue<int>();

        int totalCount = Config.Items.Count;
        SectorStrip sector;
        GameObject newStrip;

        int counter = 0;
        for (int i = 0; i < totalCount; i++)
        {
            // Each strip is inserted as first sibling, so the first sector ends up lowest in the
            // holder and later sectors stack above it.
            newStrip = Instantiate(stripPrefab.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
            sector = newStrip.GetComponent<SectorStrip>();
            listItems.Add(sector);

            // counter is the running total of levels in earlier galaxies, so sector 2 after
            // galaxies of 10 and 12 levels receives 22.
            sector.SetParams(Config.Items[i], i, counter);
            counter += EnemyShipManager.Instance.Config.Galaxies[i].Levels;

            newStrip.transform.SetParent(stripHolder);
            newStrip.transform.localPosition = Vector3.one;
            newStrip.transform.localScale = Vector3.one;
            newStrip.transform.SetAsFirstSibling();


            // Paths go only between strips, so N sectors get N-1 paths, each inserted above the
            // strip just added.
            if (i != totalCount - 1) {
                CreatePath();
            }
        }



        bgScroller.Init();

        // Starts the list and every background layer at the top, normalized position 1.
        scroller.verticalNormalizedPosition = 1;
        bgScroller.ScrollTo(1);

        for (int i = 0; i < bgObjectsScrollers.Length; i++) {
            bgObjectsScrollers[i].ScrollTo(1);
        }
    }

    public void Load()
    {
        // Integer division turns the best distance into a zero-based area: with distance 25 and
        // area size 10 it gives (25-1)/10 = 2.
        allTimeArea = (EnemyShipManager.Instance.HighestDistanceReached - 1) / EnemyShipManager.Instance.Config.AreaSize;
        // Converts that area's one-based galaxy level to a zero-based index, used for the
        // discovery flags.
        allTime_unlockedSectors = EnemyShipManager.Instance.LevelData.GetGalaxyLevel(allTimeArea) - 1;
        sectorCount = listItems.Count;
        RefreshStripStates();
        // Past the last sector the index is clamped to sectorCount and the uncharted territory
        // replaces the final boss.
        if (currentSectorIndex >= sectorCount) {
            currentSectorIndex = sectorCount;
            unchartedTerritory.SetActive(true);
            finalBoss.SetActive(false);
        }
        else {
            finalBoss.SetActive(true);
            unchartedTerritory.SetActive(false);
        }

        // Puts the final object at the top of the holder, above the last sector's strip.
        finalObj.transform.SetAsFirstSibling();

        lastSeenSector = currentSectorIndex > 0 ? currentSectorIndex : -1;
    }
    public void RefreshStripStates()
    {
        // GalaxyLevel is one-based; subtracting one gives the strip index, which can reach the
        // strip count after the last galaxy.
        currentSectorIndex = EnemyShipManager.Instance.LevelData.GalaxyLevel - 1;
        if(currentSectorIndex > maxGalaxyIndex)
        {
            maxGalaxyIndex = currentSectorIndex;
        }

        sectorCount = listItems.Count;

        for (int i = 0; i < sectorCount; i++) {
            if (i == currentSectorIndex) {
                listItems[i].SetState(SectorState.OnGoing);
            }
            else if (i < currentSectorIndex) {
                listItems[i].SetState(SectorState.Complete);
            }
            else {
                listItems[i].SetState(SectorState.Locked);
            }

            // Discovery follows all-time progress, independent of the current sector state.
            listItems[i].SetDiscovery(i <= allTime_unlockedSectors);
        }

        lastSeenSector = currentSectorIndex > 0 ? currentSectorIndex : -1;
    }

    public override void Show()
    {
        Show(true);
    }


    /// <summary>
    /// forced defaults to true, so the parameterless override counts as a forced open.
    /// </summary>
    public void Show(bool forced = true)
    {
        // Input stays off until OnOpenComplete re-enables it at the end of the open animation.
        cnvGrp.interactable = false;

        if (BottomPanel.IsOpen)
            UIManager.Instance.bottomPanel.Hide();

        isForced = forced;
        base.Show();

        SetNotifState(false);

        // First run: after a 2 s delay the map scrolls from top to bottom over 3 s, then reveals
        // the play button and points at it.
        if (!QuestManager.Instance.isScriptedQuestComplete(ScriptedQuestType.Tap))
        {
            playBtn.gameObject.SetActive(false);
            playBtnTxt.text = "PLAY";
            scrollingInputChecker.raycastTarget = false;
            playerShip.transform.SetParent(listItems[0].transform, true);

            scroller.verticalNormalizedPosition = 1;

            DOVirtual.Float(scroller.verticalNormalizedPosition, 0, 3, (float f) =>
            {
                scroller.verticalNormalizedPosition = f;
            }).SetEase(Ease.InOutExpo).SetDelay(2).OnComplete(() =>
            {
                playBtn.gameObject.SetActive(true);
                scrollingInputChecker.raycastTarget = true;

                UIManager.Instance.pointerHandler.PointAt(playBtn.gameObject);
            });

            // Fires 1 s into the scroll tween's run, since that tween waits 2 s before its 3 s
            // run.
            DOVirtual.DelayedCall(3, () =>
            {
                playerShip.transform.position = listItems[0].entryPoint.position;
            });
        }
        else
        {
            playBtnTxt.text = "CONTINUE";
            // Later opens jump straight to the last seen sector and place the ship without
            // animation; pending unlocks are animated after the open finishes.
            ScrollTo(lastSeenSector, false);
            ShowPlayerShip(lastSeenSector, false, 0f);
        }


        // Only opens the player chose are reported.
        if (!isForced)
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:StarMap");
    }

    public override void Hide()
    {
        cnvGrp.interactable = false;
        base.Hide();

        AudioManager.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
    }

    /// <summary>
    /// Fades the group in over 0.1 s and swaps out the game scene, then fades the black backdrop
    /// out over 0.25 s and the scroller in over 0.2 s, about 0.55 s in all.
    /// </summary>
    protected override void AnimateOpen()
    {
        _isAnimating = true;

        bg.color = Color.black;
        cnvGrp.alpha = 0;
        scrollerCanvas.alpha = 0f;

        _tweener = DOTween.Sequence();
        _tweener.Append(cnvGrp.DOFade(1, 0.1f).OnComplete(HideInGameComponents));    
        _tweener.Append(bg.DOFade(0, .25f));
        _tweener.Append(scrollerCanvas.DOFade(1, .2f).OnComplete(OnOpenComplete));
    }

    /// <summary>
    /// The scroller fades out in 0.15 s and restores the game scene. The backdrop fades in from
    /// 0.15 s to 0.35 s, while the group fade inserted at 0.2 s ends at 0.3 s, so OnCloseComplete
    /// runs before the backdrop is fully opaque.
    /// </summary>
    protected override void AnimateClose()
    {
        _isAnimating = true;

        _tweener = DOTween.Sequence();
        _tweener.Append(scrollerCanvas.DOFade(0, .15f).OnComplete(ShowInGameComponents));
        _tweener.Append(bg.DOFade(1, .2f));
        _tweener.Insert(.2f, cnvGrp.DOFade(0, .1f).OnComplete(OnCloseComplete));
    }

    public override void OnOpenComplete()
    {
        cnvGrp.interactable = true;

        base.OnOpenComplete();

        // Sets the final alpha values directly, so the window ends fully visible however the
        // sequence ended.
        cnvGrp.alpha = 1;

        scrollerCanvas.alpha = 1f;

        // Pending unlocks are animated only after the tutorial tap; during the tutorial, Show runs
        // its own scroll.
        if (QuestManager.Instance.isScriptedQuestComplete(ScriptedQuestType.Tap))
            DelayedScroll();
    }

    public override void OnCloseComplete()
    {
        base.OnCloseComplete();

        if(!isForced)
            EvmeVanManager.Instance.ShowInterstetial("star_map");

        // A forced close past the last sector discards the pending effects, spawns the next ship
        // and shows the end popup.
        if (currentSectorIndex >= sectorCount && isForced)
        {
            pendingUnlocks.Clear();
            EnemyShipManager.Instance.SpawnNextShip();
            PopUpManager.Instance.ShowEndPopup();
        }
        else
        {
            // Clears any unlock effects that were queued and are still on the strips.
            ClearPendingUnlocks();

            // Only a forced close reaches the Config.Items lookup, and a forced close past the
            // last sector took the branch above, so the index is in range here.
            if (currentSectorIndex >= unlockedSectors && isForced && Config.Items[currentSectorIndex].introMessages.triggerPoint == GalaxyDialogueTrigger.OnClose)
            {
                // Slot 0 of the saved dialogue flags limits the dialogue to one showing; with it,
                // the next ship spawns when the dialogue set completes.
                if (SaveManager.Instance.WorkingGameData.GalaxyDialogues[0] == 0)
                {
                    PopUpManager.Instance.galaxyDialogue.OnDialogueSetComplete += EnemyShipManager.Instance.SpawnNextShip;
                    PopUpManager.Instance.galaxyDialogue.ShowDialogueSet(Config.Items[currentSectorIndex].introMessages);

                    SaveManager.Instance.WorkingGameData.GalaxyDialogues[0] = 1;
                }
                else
                {
                    EnemyShipManager.Instance.SpawnNextShip();
                }
            }
            else if (!QuestManager.Instance.isScriptedQuestComplete(ScriptedQuestType.Tap))
            {
                GameManager.Instance.StartGame();
            }
            else if (isForced){
                EnemyShipManager.Instance.SpawnNextShip();
            }
        }
    }

    public void HideInGameComponents()
    {
        //set ui canvas
        //show star map bg
        UIManager.Instance.SetInGameCanvas(false);
        GameManager.Instance.DisableGameElements();
        starMapBG.SetActive(true);
    }

    public void ShowInGameComponents()
    {
        //deactivate star map bg
        //set ui canvas
        UIManager.Instance.SetInGameCanvas(true);
        GameManager.Instance.EnableGameElements();
        starMapBG.SetActive(false);
    }

    /// <summary>
    /// Marks the old sector complete, moves to the saved galaxy level and queues that index for the
    /// unlock shown on the next open. Returns the new sector's config, or null once past the last
    /// sector, where the index is clamped to sectorCount.
    /// </summary>
    public SectorData AdvanceSector()
    {
        listItems[currentSectorIndex].SetState(SectorState.Complete);

        currentSectorIndex = EnemyShipManager.Instance.LevelData.GalaxyLevel - 1;

        pendingUnlocks.Add(currentSectorIndex);

        if (currentSectorIndex < sectorCount)
        {
            listItems[currentSectorIndex].SetState(SectorState.OnGoing);

            return Config.Items[currentSectorIndex];
        }
        else
        {
            currentSectorIndex = sectorCount;

            unchartedTerritory.SetActive(true);
            finalBoss.SetActive(false);

            return null;
        }
    }

    /// <summary>
    /// Indices past the end, including the sectorCount value, map to the last strip.
    /// </summary>
    public SectorStrip GetStrip(int index)
    {
        if(index >= listItems.Count)
        {
            return listItems[listItems.Count - 1];
        }

        return listItems[index];
    }

    void ClearPendingUnlocks()
    {
        for (int i = 0; i < pendingUnlocks.Count; i++)
        {
            // Skips the sectorCount entry queued when the last sector is passed, since it has no
            // strip.
            if (pendingUnlocks[i] < listItems.Count)
                listItems[pendingUnlocks[i]].ClearPendingEffect();
        }

        pendingUnlocks.Clear();
    }

    /// <summary>
    /// Applies the first queued unlock at once instead of through the scroll animation, then drops
    /// every queued entry.
    /// </summary>
    public void ForceMoveShip()
    {
        if (pendingUnlocks[0] < listItems.Count)
            listItems[pendingUnlocks[0]].Unlock();
        lastSeenSector = currentSectorIndex > 0 ? currentSectorIndex : -1;

        ClearPendingUnlocks();
    }

    /// <summary>
    /// Scrolls to the first queued sector only; later entries are cleared on close. The scroll
    /// takes 0.6 s and the unlock effect is given 0.6 + 0.25 = 0.85.
    /// </summary>
    void DelayedScroll()
    {
        int unlockCount = pendingUnlocks.Count;

        if (unlockCount > 0)
        {
            int targetIndex = 0;
            float interval = .6f;
            
            targetIndex = pendingUnlocks[0];

            ScrollTo(targetIndex, true, interval);

            // A queued sectorCount has no strip, so only the scroll to the top happens.
            if (targetIndex >= listItems.Count)
                return;

            // Sectors above the highest recorded index get the unlock effect; sectors already
            // recorded are unlocked directly.
            if (targetIndex > maxGalaxyIndex)
            {
                listItems[targetIndex].ShowUnlockEffect(interval + 0.25f);
                maxGalaxyIndex = currentSectorIndex;
            }
                
            else
            {
                listItems[targetIndex].Unlock();
            }
        }
        else if(lastSeenSector == -1)
        {
            ShowPlayerShip(0, false, 0f);
            lastSeenSector = 0;
        }
    }

    /// <summary>
    /// Keeps the background and every object layer at the same normalized position as the list.
    /// </summary>
    public void OnScroll()
    {
        bgScroller.ScrollTo(scroller.verticalNormalizedPosition);

        for (int i = 0; i < bgObjectsScrollers.Length; i++) {
            bgObjectsScrollers[i].ScrollTo(scroller.verticalNormalizedPosition);
        }
    }

    void ScrollTo(int index, bool animate)
    {
        ScrollTo(index, animate, 1.5f);
    }

    void ScrollTo(int index, bool animate, float delay)
    {

        // Forces a layout pass so sibling positions and content size are current before the target
        // is computed.
        Canvas.ForceUpdateCanvases();

        // -1 scrolls to the bottom, where the first sector sits.
        if (index == -1)
        {
            scroller.normalizedPosition = Vector2.zero;
            Canvas.ForceUpdateCanvases();
            return;
        }

        // Past the last sector the target is the top of the content, where the final object sits.
        if (currentSectorIndex >= sectorCount)
        {
            if (animate)
            {
                DOVirtual.Float(scroller.verticalNormalizedPosition, 1, delay, (float f) =>
                {
                    scroller.verticalNormalizedPosition = f;
                }).SetEase(Ease.InExpo).OnComplete(()=>
                {
                    ShowPlayerShip(index, true, delay + 0.8f);
                    scrollingInputChecker.raycastTarget = true;
                });
            }
            else {
                scroller.verticalNormalizedPosition = 1;
            }

            lastSeenSector = index;
            return;
        }

        // Strips were inserted as first siblings, so a strip's sibling index counts from the top
        // of the content.
        int siblingIndex = listItems[index].GetComponent<RectTransform>().GetSiblingIndex();

        // Adds one to every sibling index except the top one. With sibling 3 out of 6 children,
        // normalizeIndex is 4/6, so the target is 1 - 0.667 + scrollOffset, about 0.333 plus the
        // offset.
        siblingIndex = siblingIndex == 0 ? 0 : (siblingIndex + 1);

        float normalizeIndex = (float)siblingIndex / (float)scroller.content.childCount;


        if (animate)
        {
            // The scroll input checker stops catching rays until the tween completes and the ship
            // starts to fly.
            scrollingInputChecker.raycastTarget = false;
            float targetNormalizedPos = (1 - normalizeIndex + scrollOffset);

            DOVirtual.Float(scroller.verticalNormalizedPosition, targetNormalizedPos, delay, (float f) =>
            {
                scroller.verticalNormalizedPosition = f;
            })
            .SetEase(Ease.InExpo)
            .OnComplete(() =>
            {
                // The flight waits delay + 0.8 s after the scroll ends.
                ShowPlayerShip(index, true, delay + 0.8f);
                scrollingInputChecker.raycastTarget = true;
            });
        }
        else {
            scroller.verticalNormalizedPosition = 1 - normalizeIndex + scrollOffset;
        }

        lastSeenSector = index;
    }

    /// <summary>
    /// Animated flights are parented to the scroll view, so the ship is not carried by the content,
    /// and SetShipParent reparents it on arrival. -1 targets the first strip's entry point, and
    /// indices past the end target the final entry point.
    /// </summary>
    void ShowPlayerShip(int index, bool animate, float delay)
    {
        Vector3 worldPos;

        if(index == -1)
        {
            playerShip.transform.SetParent(listItems[0].transform);
            worldPos = listItems[0].entryPoint.position;
        }
        else if (index >= sectorCount) {
            //custom position for final sector
            if (animate)
                playerShip.transform.SetParent(listItems[sectorCount - 1].transform);
            else
                playerShip.transform.SetParent(finalObj.transform);
            worldPos = finalEntryPoint.position;
        }
        else if (!animate) {
            playerShip.transform.SetParent(listItems[index].transform);
            worldPos = listItems[index].entryPoint.position;
        }
        else {
            playerShip.transform.SetParent(scroller.transform);
            worldPos = listItems[index].entryPoint.position;
        }

        // SetParent keeps world scale by default, so the scale is reset after every reparent.
        playerShip.transform.localScale = Vector3.one;

        if (animate)
        {
            Vector3 start = playerShip.transform.position;
            // The waypoints rise above the start, then approach from below the target, giving a
            // curved Catmull-Rom flight of 0.9 s.
            Vector3 second = start + new Vector3(-0.3f, 1.1f, 0);
            Vector3 third = worldPos + new Vector3(0.2f, -1.1f, 0);
            Vector3 forth = worldPos + new Vector3(0, -0.5f, 0);

            Vector3[] waypoints = new Vector3[]{ start, second, third, forth, worldPos};

            playerShip.rectTransform.DOPath(waypoints, .9f, PathType.CatmullRom, PathMode.Sidescroller2D, 5, Color.red)
                .SetLookAt(.01f, null, Vector3.right)
                .SetDelay(delay)
                .SetEase(shipTransitionCurve)
                .OnComplete(() => { SetShipParent(index); });
        }
        else {
            playerShip.transform.position = worldPos;
        }
    }

    /// <summary>
    /// Sets the parent after a flight. -1 goes to the home planet, whereas ShowPlayerShip uses the
    /// first strip for -1.
    /// </summary>
    void SetShipParent(int index)
    {
        if(index >= sectorCount)
        {
            playerShip.transform.SetParent(finalObj.transform);
        }
        else if (index == -1)
        {
            playerShip.transform.SetParent(homePlanet.transform);
        }
        else
        {
            playerShip.transform.SetParent(listItems[index].transform);
        }
    }


    void CreatePath()
    {
        int pathIndex = GetPath();

        GameObject newPath = Instantiate(pathPrefabs[pathIndex].gameObject, Vector3.zero, Quaternion.identity) as GameObject;
        newPath.transform.SetParent(stripHolder);
        newPath.transform.localPosition = Vector3.one;
        newPath.transform.localScale = Vector3.one;
        newPath.transform.SetAsFirstSibling();

        // Copies the prefab's rect size onto the instance after parenting.
        newPath.GetComponent<RectTransform>().sizeDelta = new Vector2(pathPrefabs[pathIndex].rect.width, pathPrefabs[pathIndex].rect.height);
    }

    /// <summary>
    /// Each prefab is used once per shuffled round before any repeats.
    /// </summary>
    int GetPath()
    {
        if (paths.Count <= 0)
            ShufflePaths();

        return paths.Dequeue();
    }

    void ShufflePaths()
    {
        // Rebuilds the queue with every prefab index from 0 to count-1, in the order returned by
        // Shuffle.
        int count = pathPrefabs.Count;
        List<int> idList = new List<int>();

        for (int i = 0; i < count; i++)
        {
            idList.Add(i);
        }

        idList = idList.Shuffle();
        paths = new Queue<int>();

        for (int i = 0; i < count; i++)
        {
            paths.Enqueue(idList[i]);
        }
    }

    #region Notification
    void SetNotifState(bool newState)
    {

    }
    #endregion
}
