/*
 * A pooled coin that drifts and spins each frame while flagged as drifting. When the screen is
 * tapped, it asks its spawner to collect it if it is still in the spawner's active list.
 * Despawning returns it to the "Coins" pool and detaches it from the spawner.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class CoinCollectible : MonoBehaviour
{

	public float CollectionDistance;
	[HideInInspector]public CoinSpawner spawner; 
	[SerializeField]
	private ParticleSystem ps;
	public bool coinClicked;
	private SpriteRenderer _coinRenderer;
	public SpriteRenderer CoinRenderer
	{
		get{
			// Looked up once on first use and then cached.
			if(!_coinRenderer)
			{
				_coinRenderer = GetComponent<SpriteRenderer>();
			}
			return _coinRenderer;
		}
		set
		{
			_coinRenderer = value;
		}
	}
    public ObscuredDouble Gold;

    public bool isDrifting;
    public Vector3 motionDriftingVelocity;
    public Vector3 worldDriftingVelocity = Vector3.down;
    public float motionDriftSpeed = 1.0f;

    public bool normalizeMotionDriftVelocity = true;

    public Vector3 driftRotationSpeed = Vector3.zero;
    
    void Awake()
	{	
	}

    public void Update()
    {
        if (isDrifting)
        {
            transform.Translate(worldDriftingVelocity * Time.deltaTime, Space.World);
            // When normalized, the outward drift moves exactly motionDriftSpeed units per second,
            // whatever the length of the spread offset.
            if(normalizeMotionDriftVelocity)
            {
                transform.Translate(motionDriftingVelocity.normalized * Time.deltaTime * motionDriftSpeed, Space.World);
            }
            else
            {
                transform.Translate(motionDriftingVelocity * Time.deltaTime * motionDriftSpeed, Space.World);
            }
            transform.Rotate(driftRotationSpeed * Time.deltaTime);
        }
    }

    void ScreenTapped (Vector3 tapPos)
	{
		if(spawner == null) return;
		// Once collection has started, later taps are ignored.
		if(coinClicked) return;

		if(spawner.ActiveCoins.Contains(this))
		{
			spawner.OnCoinClicked(this, 0f);
			PlayVFX();
		}
	}

	public void PlayVFX()
	{
		ps.Play();
	}

	public void Despawn()
	{
		// The guard stops a repeated call from despawning the coin twice or touching the list
		// again.
		if(PoolManager.Pools["Coins"].IsSpawned(transform))
		{
			PoolManager.Pools["Coins"].Despawn(transform);
			spawner.ActiveCoins.Remove(this);
			spawner = null;
		}
	}
}
