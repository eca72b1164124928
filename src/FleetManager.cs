/*
 * Manages the escort fleet and its drone. Init pairs each scene ship with the config entry whose
 * shipIndex is its list position plus one, builds its UI strip, and records the scene positions of
 * the left and right ships as slots sorted top to bottom. Load restores levels, perks and repair
 * times from the save data, and SpawnUnlockedShips then adds every ship above level zero,
 * alternating sides. Each side is sorted by ShipIndex and placed into its slots, with an entry
 * effect only for ships added after SpawnUnlockedShips. Update recalculates fleet DPS on a timer
 * and fires exhaust bursts while not simulated.
 */
using System;
using System.Collections;

using System.Collections.Generic;
using System.Linq;

using CodeStage.AntiCheat.ObscuredTypes;

using DG.Tweening;
using UnityEngine;

using Hellmade.Sound;

using PathologicalGames;

public class FleetManager : Singleton<FleetManager>, ISaveable {

    public delegate void DPSCalculated ();
    public delegate void UnlockShip ();
    public delegate void UnlockShipUpgrade ();
    public delegate void UnlockDrone ();

    public FleetShipConfig Config;
    public List<FleetShip> Ships;
    public List<Drone> drones;
    public FleetScroller scroller;
    public DroneScroller droneScroller;

    [SerializeField]
    List<GameObject> FleetShipProjectilePrefabs;

    [SerializeField]
    Transform ShipEntryStartPosition;
    [SerializeField]
    AnimationCurve ShipEntryEasCurve;
    [SerializeField]
    Color feedbackNameColor;

    public Sprite perkMarker_Black;
    public Sprite perkMarker_White;

    [SerializeField]
    private ParticleSystem ShipEntryEffect;
    [SerializeField]
    private float ShipEntryEffectDuration = 1.5f;

    [SerializeField]
    private float exhaustSpawnInterval;

    /// <summary>
    /// Counts up to exhaustSpawnInterval; HandleExhausts runs when it reaches the interval, and the
    /// timer returns to zero.
    /// </summary>
    private float exhaustTimer;
    private int exhaustCount;

    /// <summary>
    /// ShipIndex of the last ship added after initial spawning, used by ArrangeFleet to choose
    /// which ship gets the entry effect; -1 until then.
    /// </summary>
    private int _newShipIndex = -1;
    /// <summary>
    /// Set at the end of SpawnUnlockedShips, so ships restored from the save are placed without
    /// entry effects or a new-ship index.
    /// </summary>
    private bool initDone;

    /// <summary>
    /// Slot positions taken from the starting scene placement, ordered from highest y to lowest.
    /// </summary>
    private List<AllyPosition> leftPositions;
    private List<AllyPosition> rightPositions;

    private List<FleetShip> leftShips;
    private List<FleetShip> rightShips;
    /// <summary>
    /// Ships in the order they were added to the fleet, which drives side choice, DPS and the
    /// next-unlock cost.
    /// </summary>
    private List<FleetShip> availableShips;

    /// <summary>
    /// Largest visible strip count reached so far; the UI count never drops below it until
    /// Perform_PreResearch resets it to 1.
    /// </summary>
    private int maxVisibleShips = 1;
    private static int _visibleShipsInUI = 0;

    /// <summary>
    /// Holds 0 to availableShips.Count - 1 as positions into availableShips; HandleExhausts
    /// shuffles it to pick ships at random.
    /// </summary>
    List<int> shipIndices;

    public DPSCalculated DPSCalculationEvent;
    public UnlockShip OnUnlockShipEvent;
    public UnlockShipUpgrade OnUnlockShipUpgradeEvent;
    public UnlockDrone OnUnlockDroneEvent;

	[HideInInspector]
    public double EffectiveDPS;

    public float DPSCalculationInterval;
    private float CurrentDPSCalculationInterval;

    private GameObject RandomProjectilePrefab {
        get {
            // The int overload excludes the upper bound, so every prefab index can be drawn.
            int lotteryIndex = UnityEngine.Random.Range(0, FleetShipProjectilePrefabs.Count);
            return FleetShipProjectilePrefabs[lotteryIndex];
        }
    }

    public int unlockedShipsCount {
        get {
            return availableShips.Count;
        }
    }

    public int CumulativeLevels {
        get {
            int sum = 0;
            for(int i = 0, length = availableShips.Count; i < length; i++) {
                sum += availableShips [i].LevelData.CurrentLevel;
            }
            return sum;
        }
    }

    private int _highestShipIndex;
    public int highestShipIndex {
        get {
            return _highestShipIndex;
        }
    }

    public int newShipIndex {
        get {
            return _newShipIndex;
        }
    }

    public static int visibleShipsInUI {
        get {
            return _visibleShipsInUI;
        }
    }

    public Notif.AlretType NotifState {
        get {
            int count = Ships.Count;
            for(int i = 0; i < count; i++) {
                // Returns the first alert found in Ships order, not the most severe one.
                if (Ships[i].UIComponent.currentNotifState != Notif.AlretType.None) {
                    return Ships[i].UIComponent.currentNotifState;
                }
            }
            return Notif.AlretType.None;
        }
    }

    private void Awake() {
        leftShips = new List<FleetShip> ();
        rightShips = new List<FleetShip> ();
        leftPositions = new List<AllyPosition> ();
        rightPositions = new List<AllyPosition> ();
        availableShips = new List<FleetShip> ();
        shipIndices = new List<int> ();
    }

    public void Init() {

        int length = Ships.Count;

        scroller.Init();
        for(int i = 0; i < length; i++) {
			// Single throws unless exactly one config entry has shipIndex i + 1.
			FleetShipData shipData = Config.shipData.Where((a) => a.shipIndex == i + 1).Single();
            Singleton<GameManager>.Instance.Variables.FleetShipBonus.Add(Ships[i] ,new ShipSpecificBonuses());
            Ships[i].Init(Config.CommonData, shipData, RandomProjectilePrefab);
            Ships[i].UIComponent = scroller.AddStrip();
            Ships[i].UIComponent.SetParams(Ships[i]);
            
        }
        scroller.RefreshLayout();

        // Positions are read before any ship is moved, so they are the scene layout; a ship at
        // exactly x = 0 joins neither side.
        List<FleetShip> orderedShips = Ships.Where ((a) => a.transform.position.x < 0).OrderByDescending ((child) => child.transform.position.y).ToList ();
        foreach(var ship in orderedShips) {
            leftPositions.Add (new AllyPosition (ship.transform.position, ship.transform.rotation, ship.transform.localScale));
        }
        orderedShips.Clear ();

        orderedShips = Ships.Where ((a) => a.transform.position.x > 0).OrderByDescending ((child) => child.transform.position.y).ToList ();
        foreach(var ship in orderedShips) {
            rightPositions.Add (new AllyPosition (ship.transform.position, ship.transform.rotation, ship.transform.localScale));
        }

        exhaustTimer = 0;
        exhaustCount = 0;
        CurrentDPSCalculationInterval = DPSCalculationInterval;

        // Only the first drone is given a UI strip and config data.
        drones [0].UIComponent = droneScroller.AddStrip ();
        drones [0].Init (Config.droneData);
        drones [0].UIComponent.SetParams(drones [0]);
        droneScroller.RefreshLayout ();
    }

    public void Save() {
        for(int i = 0; i < Ships.Count; i++) {
            FleetShipSaveData saveData = new FleetShipSaveData();
            saveData.lvl = (int)Ships [i].LevelData.CurrentLevel;
            for(int j = 0; j < Ships [i].Perks.Count; j++) {
                saveData.perkLvl.Add (Ships [i].Perks [j].Level);
            }
            saveData.promotion = (int)Ships [i].LevelData.PromotionLevel;
            // The repair start time is stored as a long from DateTime.ToBinary and read back with
            // FromBinary in Load.
            saveData.repairTime = Ships [i].repairStartTime.ToBinary ();
            // Save slots are matched to ships by list position, so the order of Ships must stay
            // the same between sessions.
            Singleton<SaveManager>.Instance.WorkingGameData.Fleet[i] = saveData;
        }
    }

    public void Load() {
        for(int i = 0; i < Ships.Count; i++) {
            int level = Singleton<SaveManager>.Instance.WorkingGameData.Fleet [i].lvl;
            // A negative saved level leaves this ship in its Init state and skips perks, promotion
            // and repair time.
            if(level < 0) {
                continue;
            }
            Ships [i].LevelData.PromotionLevel = Singleton<SaveManager>.Instance.WorkingGameData.Fleet [i].promotion;
            Ships [i].repairStartTime = DateTime.FromBinary (Singleton<SaveManager>.Instance.WorkingGameData.Fleet [i].repairTime);
            for(int j = 0; j < Ships [i].Perks.Count; j++) {
                // Pads a shorter saved perk list with zeros, e.g. two saved entries for a ship
                // with three perks give the third perk level 0.
                if(Singleton<SaveManager>.Instance.WorkingGameData.Fleet [i].perkLvl.Count <= j) {
                    Singleton<SaveManager>.Instance.WorkingGameData.Fleet [i].perkLvl.Add (0);
                }
                Ships [i].Perks [j].Activate (Singleton<SaveManager>.Instance.WorkingGameData.Fleet [i].perkLvl [j]);
            }
            // Promotion and perks are set before the level is applied and processed, and the ship
            // state is checked last.
            Ships [i].LevelData.SetLevel (level);
            Ships [i].LevelData.ProcessLevels ();
            Ships [i].CheckState ();
        }
        
        CalculateVisibleShipsInUI();
        // Each call to Load adds these handlers again, so the visible strip count is redone on
        // every gold change and unlock.
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += CalculateVisibleShipsInUI;
        OnUnlockShipEvent += CalculateVisibleShipsInUI;

        for(int i = 0; i < Ships.Count; i++) {
            Ships [i].UIComponent.Init ();
        }
        for(int i = 0; i < drones.Count; i++) {
            drones [i].UIComponent.Init ();
        }
        // The drone is spawned at load only when ads have been removed.
        if (Singleton<SaveManager>.Instance.WorkingGameData.GameSave.adsRemoved) {
            drones [0].Spawn ();
        }
    }

	void Update() {
        // The DPS countdown runs even during simulation; only the exhaust bursts below are skipped
        // then.
        CurrentDPSCalculationInterval -= Time.deltaTime;
        if(CurrentDPSCalculationInterval <= 0) {
            CurrentDPSCalculationInterval = DPSCalculationInterval;
            CalculateFleetDPS();
        }

        if(Singleton<SimulationManager>.Instance.IsSimulated) {
            return;
        }

        if (exhaustTimer >= exhaustSpawnInterval) {
			exhaustTimer = 0;
			HandleExhausts ();
		} else {
			exhaustTimer += Time.deltaTime;
		}
	}

    public void CalculateFleetDPS () {
        EffectiveDPS = 0;
        if(availableShips == null) {
            return;
        }
        for(int i = 0, length = availableShips.Count; i < length; i++) {
            // Deactivated ships and ships not yet spawned add nothing to EffectiveDPS.
            if(availableShips [i].CurrentState == FleetShipState.Deactivated) {
                continue;
            }
            if(availableShips [i].HasSpawned) {
                EffectiveDPS +=  availableShips [i].GetCurrentShipDPS ();
            }
        }
        if(DPSCalculationEvent != null) {
            DPSCalculationEvent.Invoke();
        }
	}

    public void SpawnUnlockedShips() {
        for (int index = 0; index < Ships.Count; index++) {
            if (Ships [index].LevelData.CurrentLevel > 0) {
                AddToFleet(Ships [index]);
            }
        }
        initDone = true;
    }

    public void AddToFleet (FleetShip ship) {

        ship.Spawn();

        // During initial spawning the new-ship index is not set, so ArrangeFleet plays no entry
        // effect.
        if(initDone) {
            _newShipIndex = ship.ShipIndex;
        }

        // The side depends on how many ships were already added: first left, second right, third
        // left, and so on.
        if (availableShips.Count % 2 == 0) {
			leftShips.Add (ship);
			ArrangeFleet (AllySide.Left);
		} else {
			rightShips.Add (ship);
			ArrangeFleet (AllySide.Right);
		}
        // Each side is sorted by ShipIndex in descending order, so index 0 is the highest-index
        // ship, which sits in the top slot.
        Singleton<GameManager>.Instance.PlayerShipObject.shield.shieldPositionMapper.SetTopMostShips (
            leftShips.Count > 0 ? leftShips [0].transform : null, 
            rightShips.Count > 0 ? rightShips [0].transform : null
        );
        // Count is read before the Add, so the value equals the new ship's position in
        // availableShips.
        shipIndices.Add (availableShips.Count);
		availableShips.Add (ship);

        if(ship.ShipIndex > _highestShipIndex) {
            _highestShipIndex = ship.ShipIndex;
        }
    }

    public void Perform_PreResearch() {
        for(int i = 0; i < Ships.Count; i++) {
            Ships [i].PerformResearch ();
        }
        // The Ships list itself stays intact; only fleet membership and the visible strip counts
        // are reset.
        shipIndices.Clear ();
        availableShips.Clear ();
        leftShips.Clear ();
        rightShips.Clear ();
        _visibleShipsInUI = 0;
        maxVisibleShips = 1;
    }

    public void Perform_PostResearch() {
    }

    public void Disappear() {
        for(int i = 0; i < Ships.Count; i++) {
            Ships [i].Disappear ();
        }
    }

    void ArrangeFleet(AllySide side) {
        switch(side) {
            case AllySide.Left:
                // Higher ship indices take the higher slots; slot i needs leftPositions to have at
                // least as many entries as there are left ships.
                leftShips = leftShips.OrderByDescending(a => a.ShipIndex).ToList();
                for(int i = 0; i < leftShips.Count; i++) {
                    if(_newShipIndex == leftShips [i].ShipIndex) {
                        ShowShipEntryEffect (leftShips [i], leftPositions [i].position, side);
                    }
                    // The flag passed to SetPosition is true from the sixth slot of a side onward.
                    leftShips [i].SetPosition (leftPositions [i], i > 4 ? true : false);
                }
                break;
            case AllySide.Right:
                rightShips = rightShips.OrderByDescending (a => a.ShipIndex).ToList();
                for(int i = 0; i < rightShips.Count; i++) {
                    if(_newShipIndex == rightShips [i].ShipIndex) {
                        ShowShipEntryEffect (rightShips [i], rightPositions [i].position, side);
                    }
                    rightShips [i].SetPosition (rightPositions [i], i > 4 ? true : false);
                }
                break;
        }
    }

    void ShowShipEntryEffect(FleetShip ship, Vector3 targetPosition, AllySide side) {
        if(!initDone) {
            return;
        }
        Transform effect = PoolManager.Pools ["Particles"].Spawn (ShipEntryEffect.transform);
        // The effect starts seven units from the entry point toward the opposite side, e.g. right
        // of it for a left-side ship.
        effect.transform.position = ShipEntryStartPosition.position + (side == AllySide.Left ? Vector3.right : Vector3.left) * 7;
        effect.localScale = Vector3.one * 0.1f;
        effect.GetComponent<ParticleSystem> ().Play (true);
        Vector3 middlePoint = (effect.transform.position + targetPosition) / 2;
        // The Catmull-Rom path goes from a point three units back toward the start side and four
        // units below the midpoint, through one unit below the target, to the target.
        effect.DOPath (new Vector3[] {
            middlePoint - (side == AllySide.Left ? Vector3.right : Vector3.left) * 3 + Vector3.down * 4,
            targetPosition - (side == AllySide.Left ? Vector3.right : Vector3.left) * 0 + Vector3.down * 1,
            targetPosition
        }, ShipEntryEffectDuration, PathType.CatmullRom, PathMode.Full3D, 10).SetEase (ShipEntryEasCurve).OnComplete (() => CompleteEntryEffect (ship, effect));
        // The effect grows from 0.1 to full scale in the first three quarters of the flight.
        effect.DOScale (Vector3.one, ShipEntryEffectDuration * 0.75f);

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_FLEET_SHIP_ENTRY);
    }

    public void CompleteEntryEffect(FleetShip ship, Transform effect) {
        ship.Appear ();
        // The particle effect goes back to the pool one second after the ship appears.
        PoolManager.Pools ["Particles"].Despawn (effect.transform, 1);
        Singleton<UIManager>.Instance.feedbackHandler.ShowFleetFeedback(ship.Icon, Language.Get(ship.Name), feedbackNameColor);
    }

    public void FireAllExhausts() {
    }

	void HandleExhausts () {
        if(unlockedShipsCount == 0) {
            return;
        }
        // Fires on 60 to 80 percent of unlocked ships, e.g. 10 ships give between 6 and 8
        // exhausts.
        exhaustCount = Mathf.RoundToInt(UnityEngine.Random.Range(unlockedShipsCount * 0.6f, unlockedShipsCount * 0.8f));
        shipIndices = shipIndices.Shuffle();
        float lastDelay = 0;
        for(int i = 0; i < exhaustCount; i++) {
            StartCoroutine(SpawnExhaust(availableShips[shipIndices[i]], lastDelay));
            // Delays accumulate, so the exhausts of one burst are spread out in time instead of
            // firing together.
            lastDelay += UnityEngine.Random.Range(0.05f, 0.35f);
        }
    }

    IEnumerator SpawnExhaust(FleetShip targetShip, float delay) {
        // A deactivated ship waits one frame instead of its delay.
        if(targetShip.IsDeactivated) {
            yield return null;
        } else {
            WaitForSeconds wait = new WaitForSeconds(delay);
            yield return wait;
        }
    }

    public double GetGoldRequiredToUnlockNextShip() {
        if(availableShips.Count >= Ships.Count) {
            return -1;
        }
        // The next ship to unlock is taken as the one in Ships at the current fleet size, e.g.
        // with 3 ships added it is Ships[3].
        return Ships [availableShips.Count].NextUpgradeCost;
    }

    public void DisableShips() {
        for(int i = 0; i < availableShips.Count; i++) {
            availableShips [i].DisableShip();
        }
    }

    public void EnableShips() {
        for(int i = 0; i < availableShips.Count; i++) {
            availableShips [i].ReEnableShip();
        }
    }

    public void MoveOutofScreen() {
        // Moves the whole fleet to y = -7; GetIn moves it back to y = 0 over one second and
        // re-enables the ships.
        transform.position = new Vector3 (transform.position.x, -7, transform.position.z);
    }

    public void GetIn() {
        transform.DOMoveY (0f, 1f).OnComplete (EnableShips);
    }

    public void CalculateVisibleShipsInUI() {
        var length = Ships.Count;
        var currentGold = (double)Singleton<CurrencyManager>.Instance.Gold.Visual;

        _visibleShipsInUI = 1;
        // Scans from the last ship down; the first ship that is unlocked or affordable sets the
        // count to its position plus two, showing that ship and the next one.
        for(int i = length - 1; i >= 0; i--) {
            if(Ships[i].CurrentState == FleetShipState.Locked) {
                // Example: ships 0 to 3 unlocked, ship 4 locked at 500 gold, 600 gold held: the
                // scan stops at i = 4 and shows 6 strips.
                if (Ships[i].NextUpgradeCost <= currentGold) {
                    _visibleShipsInUI = i + 2;
                    break;
                }
            } else {
                _visibleShipsInUI = i + 2;
                break;
            }
        }

        // The count only grows, so spending gold does not hide strips already shown.
        if(_visibleShipsInUI > maxVisibleShips) {
            maxVisibleShips = _visibleShipsInUI;
        } else {
            _visibleShipsInUI = maxVisibleShips;
        }
		// The result is capped at 30 after the maximum is updated, so maxVisibleShips itself can
		// go above 30.
		_visibleShipsInUI = _visibleShipsInUI > 30 ? 30 : _visibleShipsInUI;   
    }

    public void UpdateUIStrips() {
        int count = Ships.Count;
        for(int i = 0; i < count; i++) {
            Ships[i].UIComponent.RequestUpdate();
        }
    }

    public void DoWarp(float boostTargetY, float boostDuration, float scaleDelay) {
        for(int i = 0; i < Ships.Count; i++) {
            Ships [i].DoWarp (boostTargetY, boostDuration, scaleDelay);
        }
    }

    public void ResetAfterWarp() {
        for(int i = 0; i < Ships.Count; i++) {
            Ships [i].ResetAfterWarp ();
        }
    }

    public string GetFleetPerkName(FleetShipUpgradeStats type, int level) {
        // Find returns null for a type missing from AllFleetStatData, and the StatName access then
        // throws.
        string perkName = Language.Get(Config.AllFleetStatData.Find((item) => { return item.StatType == type; }).StatName);
        // Only levels 2 to 4 get a numeral suffix; any other level gives the plain name.
        if(level == 2) {
            perkName += " II";
        } else if(level == 3) {
            perkName += " III";
        } else if(level == 4) {
            perkName += " IV";
        }
        return perkName;
    }

    public string GetFleetPerkDescription(FleetShipUpgradeStats type) {
        return Language.Get(Config.AllFleetStatData.Find((item) => { return item.StatType == type; }).StatDescription).ToNewColoredString();
    }

    public Sprite GetFleetPerkIcon(FleetShipUpgradeStats type) {
        return Config.AllFleetStatData.Find((item) => { return item.StatType == type; }).Icon;
    }


    public void DeactivateRandomShip() {
        // Ships are ordered by current DPS from lowest to highest.
        var target = availableShips.OrderBy((ship) => ship.GetCurrentShipDPS()).ToArray();
        var range = target.Length > 10 ? 10 : target.Length;
        // The int overload excludes the upper bound, so with 12 ships the pick is index 3 to 9;
        // the three weakest are never picked, and at least four ships are needed.
        var lottery = UnityEngine.Random.Range(3, range);
        var ship = target[lottery];
        CalculateFleetDPS();
        // This is the fleet DPS before deactivation; subtracting the value after it gives the DPS
        // loss shown in the feedback.
        var totalAfterDeactivation = EffectiveDPS;
        ship.Deactivate();
        CalculateFleetDPS();
        var loss = totalAfterDeactivation - EffectiveDPS;
        Singleton<UIManager>.Instance.feedbackHandler.ShowShipCaptured(ship.Icon, ship.Name, loss);

    }
}
