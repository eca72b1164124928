/*
 * Builds an enemy ship from pooled part prefabs laid out on a skeleton, tweens it down from
 * startPosition to targetY, and on leaving either blasts its parts or tweens it back up. Spawn
 * picks the build by the manager's current enemy type: normal, golden and daily enemies use
 * SetSkeleton with random parts, a mini boss may reuse saved part indices or a fixed cinematic
 * layout, and the mega boss is assembled over time by the CreateMegaBoss coroutine. Boss part
 * choices are kept in savedBossPartIndices so an avoided boss can be rebuilt with the same parts.
 * onSpawnComplete, onDeSpawnComplete and HideAllParts report spawn state to EnemyShipManager, and
 * every method that acts on visible parts works through the shared currentParts list.
 */
using DG.Tweening;
using PathologicalGames;
using Sirenix.OdinInspector;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class EnemyShip : BaseShip
{
    public delegate void EnemyEvent();
    /// <summary>
    /// Bobbing motion: started once the spawn tween ends or a recoil returns, stopped by Despawn
    /// and RampUp.
    /// </summary>
    [SerializeField] private SpaceFloat floater;

    public ParticleSystem exhaust;
    [SerializeField] private ParticleSystem megaBossEntryEffect;
    [SerializeField] private ParticleSystem megaBossAssemblyEffect; // the particle system that is fired when the mega boss assembles itself
    [SerializeField] private ParticleSystem scanEffect; // the particle system that is fired when the mega boss scans the player

    private Vector3 defaultPos;
    private Vector3 defaultScale;

    /// <summary>
    /// Sector skeleton set by SetSectorSkeleton; Spawn reads its miniBossSkeleton and
    /// normalSkeleton, so it must be set before Spawn for those types.
    /// </summary>
    private SectorSkeletons currentSectorSkeleton;
    private SectorSkeletons[] sectorSkeletons;
    /// <summary>
    /// Skeleton of the ship now built; its poolName picks the pool every part is spawned from and
    /// returned to.
    /// </summary>
    private SkeletonData currentSkeleton;

    /// <summary>
    /// Every part spawned for the current ship, in spawn order. Each build clears it first, so it
    /// only refers to the latest ship.
    /// </summary>
    private List<ShipPart> currentParts;
    /// <summary>
    /// Filled by SetSkeleton for bosses, one entry per head, wing or turret in skeleton child
    /// order, and read back by child index in SpawnSavedBoss. Despawn clears it unless the boss is
    /// being avoided.
    /// </summary>
    [HideInInspector] public List<int> savedBossPartIndices; // stores the indices of the boss parts when mini boss is spawned
    [HideInInspector] public int savedBossSkeletonIndex; // stores the index of the skeleton used to spawn the boss
    [SerializeField] private List<int> cinematicBossIndices; // the list of indices used to spawn the mini boss in the cinematic
    [SerializeField] private List<int> cinematicBossIndices_2Heads;
    private int savedSkeletonIndex;
    [SerializeField] private float scanDuration = 3.0f; // the duration of the scan of the player by the mega boss

    /// <summary>
    /// True after a mega boss leaves without being destroyed; the next CreateMegaBoss then shows
    /// its parts at once and skips the scan sequence.
    /// </summary>
    private bool isMegaBossWaiting;

    /// <summary>
    /// Height the ship enters from and returns to on a non-destroying despawn.
    /// </summary>
    private Vector3 startPosition = new Vector3(0.0f, 7.0f, 0.0f);
    [SerializeField] private float targetY = 2.75f;

    /// <summary>
    /// Last prefab index used per part type, -1 meaning none yet; SpawnPart rerolls against these
    /// so neighbouring parts of one type differ.
    /// </summary>
    private int lastWingIndex = -1;
    private int lastHeadIndex = -1;
    private int lastTurretIndex = -1;

    private Coroutine bossAtkCoroutine;
    /// <summary>
    /// Captured in Awake so non-mega enemies can get the offset back after a mega boss moves it.
    /// </summary>
    private Vector2 defaultColliderOffset;

    public CircleCollider2D ShipCollider;
    public Transform PartsParent;
    public float BaseSpawnTweenTime;
    /// <summary>
    /// Current tween times start equal to the base times in Awake; Spawn and Despawn read only the
    /// Current values, so they can be changed at runtime while the base is kept.
    /// </summary>
    public float CurrentSpawnTweenTime;
    public float BaseDespawnTweenTime;
    public float CurrentDespawnTweenTime;
    public EnemyEvent EnemySpawnEvent, EnemyDeSpawnEvent;

    /// <summary>
    /// Requires a skeleton to have been set first; otherwise reading poolName fails.
    /// </summary>
    public string currentPartPoolID { get { return currentSkeleton.poolName; } }

    [ReadOnly]
    public float timeSinceSpawn = 0.0f;

    private void Awake()
    {
        defaultPos = transform.position;
        // PartsParent must carry the CircleCollider2D; its offset is stored before any mega boss
        // spawn changes it.
        ShipCollider = PartsParent.GetComponent<CircleCollider2D>();
        defaultColliderOffset = ShipCollider.offset;

        currentParts = new List<ShipPart>();
        savedBossPartIndices = new List<int>();
        CurrentSpawnTweenTime = BaseSpawnTweenTime;
        CurrentDespawnTweenTime = BaseDespawnTweenTime;
    }

    private void Update()
    {
        if (HasSpawned) { timeSinceSpawn += Time.deltaTime; }
    }

    public override void Spawn()
    {
        // The manager is the object RampUp and Recoil shake, so its position is reset to zero
        // before a new ship comes in.
        Singleton<EnemyShipManager>.Instance.transform.position = Vector3.zero;
        transform.position = startPosition;
        // In a swarm the part visuals are hidden and the tween below takes zero time.
        PartsParent.gameObject.SetActive(!Singleton<EnemyShipManager>.Instance.IsSwarm);

        // In simulation the ship is marked spawned at once, and no skeleton or parts are built.
        if (Singleton<SimulationManager>.Instance.IsSimulated)
        {
            onSpawnComplete();
            return;
        }

        // Kills any running despawn tween so its OnComplete cannot fire onDeSpawnComplete on the
        // ship that is arriving.
        transform.DOKill();
        transform.DOMoveY(targetY, Singleton<EnemyShipManager>.Instance.IsSwarm ? 0.0f : CurrentSpawnTweenTime).OnComplete(onSpawnComplete);

        if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MiniBoss)
        {
            Singleton<UIManager>.Instance.feedbackHandler.ShowBossBanner(false);

            // A saved layout is reused only on a boss level that is not being avoided; the index
            // list must be non-empty because SpawnSavedBoss reads its first entry as a fallback.
            if (savedBossPartIndices.Count > 0 && Singleton<EnemyShipManager>.Instance.LevelData.IsBoss && !Singleton<EnemyShipManager>.Instance.AvoidingBoss)
            {
                SpawnSavedBoss();
            }
            else if (Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel == LevelNumber.Stage_20
                && Singleton<ResearchHandler>.Instance.ResearchLevel == ResearchType.Radial)
            {
                SpawnCinematicBoss();
            }
            else
            {
                SetSkeleton(currentSectorSkeleton.miniBossSkeleton);
            }
            // Set after the build because every build method overwrites localScale from its
            // skeleton; this replaces that scale rather than multiplying it.
            transform.localScale = Vector3.one * Singleton<EnemyShipManager>.Instance.Config.BossScaleMultiplier;

            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_MINIBOSS);
            Singleton<AudioManager>.Instance.PlayPlaylist("BGM");
        }
        else if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss)
        {
            // GalaxyLevel counts from 1 while the star map items count from 0, so galaxy 1 reads
            // item 0.
            int megaBossIndex = Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel - 1;
            // A zero flag means the entry dialogue has not been shown; the boss is then spawned by
            // the dialogue's completion event, and the flag is set to 1 so later spawns go
            // straight to SpawnMegaBoss.
            if (Singleton<SaveManager>.Instance.WorkingGameData.GalaxyDialogues[1] == 0)
            {
                Singleton<PopUpManager>.Instance.galaxyDialogue.OnDialogueSetComplete += this.SpawnMegaBoss;
                Singleton<PopUpManager>.Instance.galaxyDialogue.ShowDialogueSet(Singleton<UIManager>.Instance.starMapHandler.Config.Items[megaBossIndex].megaBossEntryMessages);
                Singleton<SaveManager>.Instance.WorkingGameData.GalaxyDialogues[1] = 1;
            }
            else
            {
                SpawnMegaBoss();
            }
        }
        else if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.Normal)
        {
            SetSkeleton(currentSectorSkeleton.normalSkeleton);

            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_ENEMY);
            Singleton<AudioManager>.Instance.PlayPlaylist("BGM");
        }
        else if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.DailyBoss)
        {
            Singleton<UIManager>.Instance.topPanel.BossButtonEntry();
            SetSkeleton(Singleton<EnemyShipManager>.Instance.Config.dailyBoss);

            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_DAILYBOSS);
            Singleton<AudioManager>.Instance.PlayPlaylist("BGM");
        }
        else if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.GoldenEnemy)
        {
            SetSkeleton(Singleton<EnemyShipManager>.Instance.Config.goldenEnemy);

            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_ENEMY);
            Singleton<AudioManager>.Instance.PlayPlaylist("BGM");
        }
    }

    void SpawnMegaBoss()
    {
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_MEGABOSS);

        StartCoroutine(CreateMegaBoss()); // create the mega boss with all of its attacks
        megaBossEntryEffect.gameObject.SetActive(true);
        megaBossEntryEffect.Play(true);

        // Unsubscribes so a later dialogue set does not spawn a second boss; on the direct call
        // path nothing is subscribed and removing the handler does nothing.
        Singleton<PopUpManager>.Instance.galaxyDialogue.OnDialogueSetComplete -= this.SpawnMegaBoss;
    }

    public override void Despawn(bool destroy = true)
    {
        Singleton<UIManager>.Instance.topPanel.BossButton.interactable = false;

        // Clearing HasSpawned stops the spawn timer in Update and makes Recoil ignore calls.
        HasSpawned = false;
        ShipCollider.enabled = false;

        if (Singleton<SimulationManager>.Instance.IsSimulated)
        {
            onDeSpawnComplete();
            return;
        }

        floater.StopFloat();

        if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MiniBoss ||
            Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss)
        {
            // When the player avoids the boss, the saved indices are kept so the next Spawn can
            // rebuild the same boss.
            if (!Singleton<EnemyShipManager>.Instance.AvoidingBoss) { savedBossPartIndices.Clear(); }
        }

        if (destroy)
        {
            if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.Normal ||
                Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.GoldenEnemy)
            {
                HideAllParts();
            }
            else
            {
                // Bosses shake for 0.7 s and blast their parts 0.8 s later; the delayed call
                // ignores time scale, so a pause does not hold it back.
                transform.DOShakePosition(0.7f, 0.1f, 30, 90f, false, false);
                DOVirtual.DelayedCall(0.8f, HideAllParts, true);
            }

            if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss)
            {
                isMegaBossWaiting = false;
            }
        }
        else
        {
            transform.DOKill();
            // A non-destroying despawn flies back up to startPosition's height, and
            // onDeSpawnComplete then removes the parts.
            transform.DOMoveY(startPosition.y, CurrentDespawnTweenTime).OnComplete(onDeSpawnComplete);

            if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss)
            {
                // Marks the mega boss as having left alive, so CreateMegaBoss rebuilds it without
                // the scan sequence next time.
                isMegaBossWaiting = true;
            }
        }

        if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss)
        {
            Singleton<AudioManager>.Instance.StopClip(AudioConstants.SFX_MEGABOSS);
        }
    }

    /// <summary>
    /// Blasts every active part and reports the ship as gone, without moving it back to
    /// startPosition. In a swarm the parts were never shown, so the normal completion runs instead.
    /// </summary>
    private void HideAllParts()
    {
        if (Singleton<EnemyShipManager>.Instance.IsSwarm)
        {
            onDeSpawnComplete();
            return;
        }
        for (int i = 0; i < currentParts.Count; i++)
        {
            if (currentParts[i].gameObject.activeInHierarchy) { currentParts[i].Blast(); }
        }

        Singleton<EnemyShipManager>.Instance.SpawnStateChanged(false);
    }

    private void onSpawnComplete()
    {
        HasSpawned = true;
        timeSinceSpawn = 0.0f;
        ShipCollider.enabled = true;
        if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss)
        {
            // The mega boss uses a fixed collider offset of (0, 3.5); every other type gets the
            // offset stored in Awake back.
            ShipCollider.offset = new Vector2(0.0f, 3.5f);
        }
        else
        {
            ShipCollider.offset = defaultColliderOffset;
        }

        floater.StartFloat();
        Singleton<EnemyShipManager>.Instance.SpawnStateChanged(true);
    }

    /// <summary>
    /// Puts the ship back at startPosition, returns active parts, stops tweens and despawns all
    /// enemy projectiles before reporting the ship as gone.
    /// </summary>
    private void onDeSpawnComplete()
    {
        transform.position = startPosition;

        for (int i = 0; i < currentParts.Count; i++)
        {
            if (currentParts[i].gameObject.activeSelf) { currentParts[i].Destroy(); }
        }

        transform.DOKill();

        PoolManager.Pools["Projectiles_Enemy"].DespawnAll();

        Singleton<EnemyShipManager>.Instance.SpawnStateChanged(false);
    }

    public void SetRenderer(bool newState)
    {
        for (int i = 0; i < currentParts.Count; i++)
        {
            currentParts[i].SetRendrer(newState);
        }
    }

    public void InitSkeletons(SectorSkeletons[] sectorSkeletons)
    {
        this.sectorSkeletons = sectorSkeletons;
    }

    public void SetSectorSkeleton(SectorSkeletons sectorSkeleton)
    {
        currentSectorSkeleton = sectorSkeleton;
    }

    /// <summary>
    /// Builds a random ship from a skeleton: one SpawnPart call per holder, with the last-index
    /// trackers reset so rerolls only compare parts within this ship. For bosses, each chosen index
    /// is appended to savedBossPartIndices.
    /// </summary>
    private void SetSkeleton(SkeletonData skeletonData)
    {
        currentParts.Clear();

        lastWingIndex = -1;
        lastHeadIndex = -1;
        lastTurretIndex = -1;

        currentSkeleton = skeletonData;

        EnemyType tmpt = Singleton<EnemyShipManager>.Instance.CurrentEnemyType;
        if (tmpt == EnemyType.MiniBoss || tmpt == EnemyType.MegaBoss)
        {
            savedBossSkeletonIndex = savedSkeletonIndex;
        }

        // Loops over the skeleton's transform children but reads partHolders by the same index, so
        // partHolders needs at least that many entries; holders with other part names spawn
        // nothing.
        int childCount = skeletonData.skeleton.transform.childCount;

        for (int i = 0; i < childCount; i++)
        {
            switch (skeletonData.skeleton.partHolders[i].partName)
            {
                case PartName.Head:
                    lastHeadIndex = SpawnPart(skeletonData.heads, skeletonData.skeleton.partHolders[i]);
                    if (tmpt == EnemyType.MiniBoss || tmpt == EnemyType.MegaBoss)
                    {
                        savedBossPartIndices.Add(lastHeadIndex);
                    }
                    break;
                case PartName.Wing:
                    lastWingIndex = SpawnPart(skeletonData.wings, skeletonData.skeleton.partHolders[i]);
                    if (tmpt == EnemyType.MiniBoss || tmpt == EnemyType.MegaBoss)
                    {
                        savedBossPartIndices.Add(lastWingIndex);
                    }
                    break;
                case PartName.Turret:
                    lastTurretIndex = SpawnPart(skeletonData.turrets, skeletonData.skeleton.partHolders[i]);
                    if (tmpt == EnemyType.MiniBoss || tmpt == EnemyType.MegaBoss)
                    {
                        savedBossPartIndices.Add(lastTurretIndex);
                    }
                    break;
            }
        }

        transform.localScale = currentSkeleton.skeleton.transform.localScale;
    }

    /// <summary>
    /// Create a Mega Boss by putting the parts together and play the scan animation of the mega boss
    /// </summary>
    IEnumerator CreateMegaBoss()
    {
        // clear all the lists regarding the boss
        currentParts.Clear();

        // Gameplay is held paused for the whole assembly and released at the end by StopPausing.
        Singleton<GameManager>.Instance.RequestPause(this);

        lastWingIndex = -1;
        lastHeadIndex = -1;
        lastTurretIndex = -1;

        // set the skeletonData to the mega boss
        currentSkeleton = Singleton<EnemyShipManager>.Instance.Config.megaBoss;

        // Only the skeleton's first child is used: the mega boss is one head prefab whose own
        // children are its sub-parts.
        SkeletonPartHolder part = currentSkeleton.skeleton.transform.GetChild(0).GetComponent<SkeletonPartHolder>();

        // spawn the head of the mega boss
        lastHeadIndex = 0;
        Transform newPart = PoolManager.Pools[currentPartPoolID].Spawn(currentSkeleton.heads[0].transform);
        newPart.localPosition = part.transform.position;
        newPart.localScale = part.transform.localScale;
        newPart.rotation = part.transform.rotation;
        newPart.GetComponent<MegaBossParentPart>().HideFlowMap();
        currentParts.Add(newPart.GetComponent<ShipPart>());
        currentParts[currentParts.Count - 1].SetPart(part.partName, currentSkeleton.heads[0].transform);
        MegaBossPart mBossPart = null;

        // Highest child index that played its entry; it sets the length of the final wait.
        float lastPartIndex = 0;
        // Sub-parts follow the player ship: the first activeParts - 1 children play their entry,
        // children from parts.Length - 1 on are always shown, and the rest are hidden. With
        // parts.Length 6 and activeParts 3, children 0 and 1 enter, 2 to 4 are hidden and 5 onward
        // are shown.
        for (int i = 0; i < newPart.transform.childCount; i++)
        {
            // spawn the parts of the mega boss and show the part they have equipped
            if (i < Singleton<GameManager>.Instance.PlayerShipObject.activeParts - 1)
            {
                mBossPart = newPart.transform.GetChild(i).GetComponent<MegaBossPart>();
                if (isMegaBossWaiting)
                {
                    mBossPart.ForceShow();
                }
                else
                {
                    mBossPart.GetIn(i, scanDuration);
                }
                lastPartIndex = i;
            }
            // if player has no max parts, also spawn the rest of the parts
            else if (i >= Singleton<GameManager>.Instance.PlayerShipObject.parts.Length - 1)
            {
                newPart.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                newPart.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        // used for spawning the mega boss after being avoided
        savedBossPartIndices.Add(lastHeadIndex);

        if (isMegaBossWaiting && mBossPart != null)
        {
            newPart.localPosition = mBossPart.bossPosition;
        }

        // If no sub-part entered or the boss is returning, only a 0.25 s wait runs, with no scan
        // or assembly effect; with no sub-part the skeleton's scale is used.
        if (mBossPart == null || isMegaBossWaiting)
        {
            transform.localScale = mBossPart == null ? currentSkeleton.skeleton.transform.localScale : Vector3.one * mBossPart.bossScale;
            WaitForSeconds waitForMoveIn = new WaitForSeconds(0.25f);
            yield return waitForMoveIn;
        }
        else
        {
            transform.localScale = Vector3.one * mBossPart.bossScale;
            newPart.localPosition = mBossPart.bossPosition;

            WaitForSeconds waitForScan = new WaitForSeconds(0.3f);
            yield return waitForScan;

            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_MEGABOSS_SCAN);
            if (scanEffect) { scanEffect.gameObject.SetActive(true); scanEffect.Play(true); }
            // The boss button is disabled during the scan and enabled again when the assembly
            // ends.
            Singleton<UIManager>.Instance.topPanel.SetBossButton(false);
            WaitForSeconds waitForScanEnd = new WaitForSeconds(scanDuration);
            yield return waitForScanEnd;

            megaBossAssemblyEffect.gameObject.SetActive(true);
            megaBossAssemblyEffect.Play(true);

            // show the scan animation on the mega boss for as long as needed
            WaitForSeconds wait = new WaitForSeconds((lastPartIndex + 1) * 0.1f + 0.5f);
            yield return wait;
        }

        // show the equipped parts of the mega boss
        newPart.GetComponent<MegaBossParentPart>().ShowFlowMap();
        Singleton<UIManager>.Instance.feedbackHandler.ShowBossBanner(true);
        megaBossAssemblyEffect.Stop(true);
        megaBossAssemblyEffect.gameObject.SetActive(false);
        megaBossEntryEffect.Stop(true);
        megaBossEntryEffect.gameObject.SetActive(false);
        if (scanEffect) { scanEffect.Stop(true); scanEffect.gameObject.SetActive(false); }

        Singleton<GameManager>.Instance.StopPausing(this);
        Singleton<UIManager>.Instance.topPanel.SetBossButton(true);
    }

    /// <summary>
    /// Spawns one part type on a holder and returns the prefab index used. A forced index at or
    /// above the prefab count falls back to 0; otherwise a random index is drawn.
    /// </summary>
    private int SpawnPart(GameObject[] partPrefabs, SkeletonPartHolder part, int forcedIndex = -1)
    {
        int index;

        if (forcedIndex != -1)
        {
            index = forcedIndex;
            if (index >= partPrefabs.Length)
            {
                index = 0;
            }
        }
        else
        {
            // Random.Range on ints excludes the upper bound, so the index is always a valid
            // prefab. With three wings and lastWingIndex 1, rolls repeat until they give 0 or 2.
            index = Random.Range(0, partPrefabs.Length);
            // Without duplicates, a new roll repeats until it differs from the last index of that
            // part type. With only one prefab no reroll is made.
            if (!currentSkeleton.skeleton.allowDuplicates && partPrefabs.Length > 1)
            {
                if (part.partName == PartName.Wing && lastWingIndex != -1)
                {
                    while (index == lastWingIndex)
                    {
                        index = Random.Range(0, partPrefabs.Length);
                    }
                }
                else if (part.partName == PartName.Head && lastHeadIndex != -1)
                {
                    while (index == lastHeadIndex)
                    {
                        index = Random.Range(0, partPrefabs.Length);
                    }
                }
                else if (part.partName == PartName.Turret && lastTurretIndex != -1)
                {
                    while (index == lastTurretIndex)
                    {
                        index = Random.Range(0, partPrefabs.Length);
                    }
                }
            }
        }

        // A holder with children gets one copy of the same prefab on each child's local position,
        // scale and rotation, so mirrored slots match; a holder without children gets a single
        // copy on itself.
        if (part.transform.childCount > 0)
        {
            Transform currentTransform;
            for (int i = 0; i < part.transform.childCount; i++)
            {
                Transform tmp = PoolManager.Pools[currentPartPoolID].Spawn(partPrefabs[index].transform);
                currentTransform = part.transform.GetChild(i);

                tmp.localPosition = currentTransform.localPosition;
                tmp.localScale = currentTransform.localScale;
                tmp.rotation = currentTransform.rotation;

                currentParts.Add(tmp.GetComponent<ShipPart>());
                currentParts[currentParts.Count - 1].SetPart(part.partName, partPrefabs[index].transform);
            }
        }
        else
        {
            Transform tmp = PoolManager.Pools[currentPartPoolID].Spawn(partPrefabs[index].transform);

            tmp.localPosition = part.transform.localPosition;
            tmp.localScale = part.transform.localScale;
            tmp.rotation = part.transform.rotation;

            currentParts.Add(tmp.GetComponent<ShipPart>());
            currentParts[currentParts.Count - 1].SetPart(part.partName, partPrefabs[index].transform);
        }

        return index;
    }

    /// <summary>
    /// Rebuilds the mini boss from savedBossPartIndices, matching each skeleton child to the saved
    /// entry at the same index. When the list is shorter, its first entry is used: with [2, 0, 1]
    /// and four children, child 3 gets index 2.
    /// </summary>
    public void SpawnSavedBoss()
    {
        currentParts.Clear();
        // Always the current sector's mini boss skeleton, whichever skeleton the indices were
        // saved from.
        currentSkeleton = currentSectorSkeleton.miniBossSkeleton;

        int childCount = currentSkeleton.skeleton.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            SkeletonPartHolder part = currentSkeleton.skeleton.transform.GetChild(i).GetComponent<SkeletonPartHolder>();

            switch (part.partName)
            {
                case PartName.Head:
                    lastHeadIndex = SpawnPart(currentSkeleton.heads, part,
                        i < savedBossPartIndices.Count ? savedBossPartIndices[i] : savedBossPartIndices[0]);
                    break;
                case PartName.Wing:
                    lastWingIndex = SpawnPart(currentSkeleton.wings, part,
                        i < savedBossPartIndices.Count ? savedBossPartIndices[i] : savedBossPartIndices[0]);
                    break;
                case PartName.Turret:
                    lastTurretIndex = SpawnPart(currentSkeleton.turrets, part,
                        i < savedBossPartIndices.Count ? savedBossPartIndices[i] : savedBossPartIndices[0]);
                    break;
            }
        }

        transform.localScale = currentSkeleton.skeleton.transform.localScale;
    }

    /// <summary>
    /// Spawn the boss used in the final tutorial "Stage_20" to make the player aware of the radial rune and the parts it can destroy
    /// </summary>
    public void SpawnCinematicBoss()
    {
        int childCount = currentSectorSkeleton.miniBossSkeleton.skeleton.transform.childCount; // childCount would be 4 or 5
        currentParts.Clear();
        currentSkeleton = currentSectorSkeleton.miniBossSkeleton;

        for (int i = 0; i < childCount; i++)
        {
            SkeletonPartHolder part = currentSectorSkeleton.miniBossSkeleton.skeleton.transform.GetChild(i).GetComponent<SkeletonPartHolder>();

            switch (part.partName)
            {
                case PartName.Head:
                    lastHeadIndex = SpawnPart(currentSectorSkeleton.miniBossSkeleton.heads, part,
                        childCount == 5 ? cinematicBossIndices_2Heads[i] : cinematicBossIndices[i]);
                    break;
                case PartName.Wing:
                    lastWingIndex = SpawnPart(currentSectorSkeleton.miniBossSkeleton.wings, part,
                        childCount == 5 ? cinematicBossIndices_2Heads[i] : cinematicBossIndices[i]);
                    break;
                case PartName.Turret:
                    lastTurretIndex = SpawnPart(currentSectorSkeleton.miniBossSkeleton.turrets, part,
                        childCount == 5 ? cinematicBossIndices_2Heads[i] : cinematicBossIndices[i]);
                    break;
            }
        }

        transform.localScale = currentSkeleton.skeleton.transform.localScale;
    }

    /// <summary>
    /// Returns every active part to its pool; null entries are skipped. The list is kept unless
    /// clearList is true, so later calls still reach the same parts.
    /// </summary>
    public void ClearAllParts(bool clearList = false)
    {
        for (int i = 0; i < currentParts.Count; i++)
        {
            if (currentParts[i] != null)
            {
                if (currentParts[i].gameObject.activeInHierarchy) { currentParts[i].Destroy(); }
            }
        }

        if (clearList) { currentParts.Clear(); }
    }

    /// <summary>
    /// Plasma start and stop reach only parts active in the hierarchy, so hidden mega boss
    /// sub-parts are left alone.
    /// </summary>
    public void StartPlasmaMode()
    {
        for (int i = 0; i < currentParts.Count; i++)
        {
            if (currentParts[i].gameObject.activeInHierarchy) { currentParts[i].ActivatePlasma(); }
        }
    }

    public void StopPlasmaMode()
    {
        for (int i = 0; i < currentParts.Count; i++)
        {
            if (currentParts[i].gameObject.activeInHierarchy) { currentParts[i].EndPlasma(); }
        }
    }

    /// <summary>
    /// Stops the bobbing and shakes the manager rather than the ship, so the shake adds to the
    /// ship's own motion. RampDown does not restart the bobbing.
    /// </summary>
    public void RampUp(Vector3 color, float duration)
    {
        floater.StopFloat();
        Singleton<EnemyShipManager>.Instance.transform.DOShakePosition(duration, 0.04f, 50, 90f, false, false);

        for (int i = 0; i < currentParts.Count; i++)
        {
            if (currentParts[i].gameObject.activeInHierarchy) { currentParts[i].RampUp(color, duration); }
        }
    }

    public void RampDown(float duration)
    {
        for (int i = 0; i < currentParts.Count; i++)
        {
            if (currentParts[i].gameObject.activeInHierarchy) { currentParts[i].RampDown(duration); }
        }
    }

    public void FireExhaust()
    {
        exhaust.gameObject.SetActive(true);
        exhaust.Play(true);

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_BOSS_THRUSTERS);
    }

    public void HideExhaust()
    {
        exhaust.Stop(true);
        exhaust.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shakes the manager, rises 0.5 units over recoilDuration, holds, then returns and restarts
    /// the bobbing. With 0.2, 0.3 and 0.4 it rises until 0.2 s, starts back at 0.5 s and is home at
    /// 0.9 s.
    /// </summary>
    public void Recoil(float recoilDuration, float stayDuration, float returnDuration)
    {
        if (!HasSpawned) { return; }

        Singleton<EnemyShipManager>.Instance.transform.DOShakePosition(recoilDuration, 0.075f, 75, 90f, false, false).SetEase(Ease.InExpo);

        Vector3 currentPos = transform.position;
        transform.DOMoveY(currentPos.y + 0.5f, recoilDuration).SetEase(Ease.InExpo);
        // The return tween is started now with a delay, so both moves are queued together; the
        // start height is captured first so the ship returns to where the recoil began.
        transform.DOMoveY(currentPos.y, returnDuration).SetDelay(recoilDuration + stayDuration).OnComplete(floater.StartFloat);
    }
}
