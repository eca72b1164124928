/*
 * Credits the whole gold sum as a hidden increment, then shows it as a burst of pooled coins that
 * fly out from a point, fade in and then drift. Each coin is collected by a tap or automatically
 * after a fixed wait. It fades and follows a path to a UI target, where it is despawned. When the
 * last active coin lands, Gold.Sync is called. With GiveInstantGold no coins spawn and Sync runs
 * at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using PathologicalGames;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class CoinSpawner : Singleton<CoinSpawner> {
	
	public GameObject coinPrefab;
	public Sprite[] sprites;
    public Vector2 XDistanceLimits;
    public Vector2 YDistanceLimits;
	public ParticleSystem UICollectionEffect;
	public Transform uiEffectTarget;

	public bool GiveInstantGold;
	public float autoCoinCollectTimerDuration = 1.2f;
	ObscuredDouble GoldToDistribute;
	ObscuredDouble goldPerCoin;
	ObscuredDouble goldForLastCoin;
	public int MaximumNumberOfCoins = 5;

    public bool spreadRelative = true;
	SpawnPool UIPool;
    public bool EnableUIParticles;
	public List<CoinCollectible> ActiveCoins = new List<CoinCollectible>();
    CurrencyManager currMgr;
    Transform enemyTransform;
	WaitForSeconds collect_wait;
	public void Awake()
	{
		UIPool = PoolManager.Pools["UIPool"];
		currMgr = CurrencyManager.Instance;
		enemyTransform = EnemyShipManager.Instance.EnemyShipObject.transform;
		// Built once in Awake, so changing autoCoinCollectTimerDuration later does not change the
		// wait.
		collect_wait = new WaitForSeconds(autoCoinCollectTimerDuration);
	}
    public void ExplodeFromPosition(double goldToDistribute, Vector3 explosionPoint, int coins = -1)
    {
        if(goldToDistribute <= 0) return;

		currMgr.Gold.Sync();
		// Coins carry no gold; the full sum is added here before any coin exists.
		currMgr.Gold.IncrementHidden(goldToDistribute);

        if(GiveInstantGold)
        {
			currMgr.Gold.Sync();
            return;
        }
        GoldToDistribute = goldToDistribute;


        int maxCoins = coins > -1 ? coins : MaximumNumberOfCoins;
        // The gold amount caps the coin count: for example, 3.7 gold with the default maximum of 5
        // gives (int)3.7 = 3 coins, and 1000 gold gives 5. Gold below 1 gives none.
        int currentNumberOfCoins = GoldToDistribute > maxCoins ? maxCoins : (int)GoldToDistribute;

        for (int i = 0; i < currentNumberOfCoins; i++)
        {
            // Move a coin
            var a = 0.0f;
            // Each coin gets a start delay in [0, 0.1). Its move, spin and fade run for 1 - a, so
            // every coin's tweens end one second after spawning.
            a = Random.Range(0.0f, 0.1f);

            Transform coinInst = PoolManager.Pools["Coins"].Spawn(coinPrefab.transform);
            CoinCollectible collectible = coinInst.GetComponent<CoinCollectible>();
            coinInst.localScale = coinPrefab.transform.localScale;
			if(sprites.Length > 0) collectible.CoinRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
			
            ActiveCoins.Add(collectible);

            coinInst.position = explosionPoint;
            collectible.spawner = this;
			collectible.coinClicked = false;

            Vector3 randomPos;
            if (spreadRelative)
            {
                randomPos = new Vector3(Random.Range(XDistanceLimits.x + explosionPoint.x, XDistanceLimits.y + explosionPoint.x),
                                              Random.Range(YDistanceLimits.x + explosionPoint.y, YDistanceLimits.y + explosionPoint.y),
                                              0);

            }
            else
            {
                randomPos = new Vector3(Random.Range(XDistanceLimits.x, XDistanceLimits.y),
                                              Random.Range(YDistanceLimits.x, YDistanceLimits.y),
                                              0);
            }

            // The offset to the landing point becomes the drift direction, so the coin keeps
            // moving outward once OnCoinStationary starts it drifting.
            collectible.motionDriftingVelocity = randomPos - coinInst.position;
            coinInst.DOMove(randomPos, 1 - a).SetEase(Ease.OutExpo).SetDelay(a)
                .OnComplete(() => OnCoinStationary(collectible));

            coinInst.DORotate(new Vector3(0, 0, Random.Range(120, 360)), 1 - a, RotateMode.LocalAxisAdd).SetDelay(a).SetEase(Ease.OutSine);

			collectible.CoinRenderer.color = new Color(collectible.CoinRenderer.color.r, collectible.CoinRenderer.color.g, collectible.CoinRenderer.color.b, 0);
			collectible.CoinRenderer.DOFade(1f, 1 - a).SetEase(Ease.OutExpo).SetDelay(a);
        }
		// Each explosion starts its own auto-collect timer; coins still unclicked when it fires go
		// through ClickRemaining.
		StartCoroutine(Timer());
	}

    public void OnCoinStationary(CoinCollectible c)
    {
        c.isDrifting = true;
    }

    public void OnCoinBeginCollect(CoinCollectible c)
    {
        c.isDrifting = false;
    }

	public void Explode(double goldToDistribute, int coins = -1)
	{
        ExplodeFromPosition(goldToDistribute, enemyTransform.position, coins);
	}

    public void ExplodeFromCenter(double goldToDistribute, int coins = -1)
    {
        ExplodeFromPosition(goldToDistribute, Vector3.zero, coins);
    }

	public void OnCoinClicked(CoinCollectible c, float maxDelay = 0.5f)
	{
		c.coinClicked = true;
        var randomDelay = Random.Range(0, maxDelay);
        // Drifting stops when the fade actually starts, after the random delay, not at the moment
        // of the click.
        c.CoinRenderer.DOFade(0, 0.75f - randomDelay).SetEase(Ease.Linear).SetDelay(randomDelay).OnPlay(() => OnCoinBeginCollect(c));
        // The path rises 3 units above the coin, then curves to the UI target over 0.4 s. Its
        // completion despawns the coin.
        c.transform.DOPath(new Vector3[] { c.transform.position + (Vector3.up * 3), uiEffectTarget.position }, 0.4f, PathType.CatmullRom).SetDelay(randomDelay)
			.OnComplete(() => OnCoinReached(c));
        ShowUIEffect();
	}

	public void ClickRemaining()
	{
		// OnCoinClicked removes nothing from the list right away, so indexes stay valid through
		// the loop.
		int a = ActiveCoins.Count;
		for(int i = 0; i < a; i++)
		{
			if(ActiveCoins[i].coinClicked) continue;
			ActiveCoins[i].PlayVFX();
			OnCoinClicked(ActiveCoins[i], 0.5f);
		}
	}

	public IEnumerator Timer()
	{
		yield return collect_wait;
		ClickRemaining();
	}

	private void ShowUIEffect()
	{
        if(EnableUIParticles == false) return;
		Transform effect = UIPool.Spawn(UICollectionEffect.transform);
		effect.position = uiEffectTarget.position;
		// The effect returns to the pool half a second after its particle duration.
		UIPool.Despawn(effect, effect.GetComponent<ParticleSystem>().main.duration + 0.5f);
	}

	public void OnCoinReached(CoinCollectible c)
	{
		c.Despawn();
		// Sync waits until no coin from any explosion is still in flight.
		if(ActiveCoins.Count == 0)
		{
			currMgr.Gold.Sync();
		}
	}
}
