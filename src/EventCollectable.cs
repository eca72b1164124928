/*
 * A pooled event currency pickup that is collected when a screen tap lands within
 * CollectionDistance of it. While drifting, it moves by a world velocity plus an optional
 * normalized outward velocity each frame. When it is not drifting, it spins with a speed that
 * decays each frame. Its spawner reference tells it whether it is still live.
 */
using UnityEngine;
using PathologicalGames;

public class EventCollectable : MonoBehaviour
{

	public float CollectionDistance;
	[HideInInspector]
	 public EventCollectableSpawner spawner;
	[SerializeField]
	private ParticleSystem glow;
    public Vector3 worldDriftingVelocity            =           Vector3.down;

	public bool isDrifting;
     public Vector3 motionDriftingVelocity;
	public float motionDriftSpeed                  =			1;
	public bool normalizeMotionDriftVelocity       =            true;
	public Vector3 driftRotationSpeed              =            Vector3.zero;

	public Vector3 normalRotationSpeed             =            new Vector3(0f, 0f, 360f);
	private Vector3 currentRotationSpeed;

	private SpriteRenderer _renderer;
	public SpriteRenderer rnderer {
		get {
			if (!_renderer) {
				_renderer = GetComponent<SpriteRenderer> ();
			}
			return _renderer;
		}
		set{ _renderer = value;
		}
	}
		public int Amount;

	void Awake()
	{
		// The tap handler is subscribed once per instance, so pooled copies stay subscribed across
		// spawns.
		Singleton<InputHandler>.Instance.OnScreenTappedEvent 	+= 		ScreenTapped;
	}

	// Update is called once per frame
	public void Update()
	{
		if (isDrifting)
		{
			transform.Translate(worldDriftingVelocity * Time.deltaTime ,Space.World );
			transform.Translate((normalizeMotionDriftVelocity? motionDriftingVelocity.normalized: motionDriftingVelocity) * Time.deltaTime * motionDriftSpeed, Space.World );
			transform.Rotate(driftRotationSpeed * Time.deltaTime);

		}else
		{
			transform.Rotate(currentRotationSpeed * Time.deltaTime);
			// Shrinking the speed by 6% per frame makes the decay depend on frame rate rather than
			// time.
			currentRotationSpeed *= .94f;
		}
	}

	/// <summary>
	/// Ignored once Despawn has cleared spawner. A tap within range calls OnCollectableClicked with
	/// maxDelay 0, so the collect starts after only the 0.1s scale pulse.
	/// </summary>
	void ScreenTapped(Vector3 tapPos)
	{
		if (spawner == null) {
			return;
		}
		if(spawner.activeCollectables.Contains(this))
		if(Vector3.Distance(transform.position, tapPos) <= CollectionDistance)
		{
			spawner.OnCollectableClicked(this, 0);
		}
		
	}

	public void Init()
	{
		// For example, the default 360°/s on z gives a spin of 180–540°/s.
		currentRotationSpeed		=	normalRotationSpeed*	Random.Range(0.5f, 1.5f);
	}

	public void PlayGlow()
	{
		glow.Play(true);
	}


	public void Despawn()
	{
		// The IsSpawned guard makes repeated calls harmless, and clearing spawner afterward stops
		// later taps from reaching it.
		if (PoolManager.Pools ["EventCurrency"].IsSpawned (transform)) {
			glow.Stop(true);
			PoolManager.Pools["EventCurrency"].Despawn(transform);
			spawner.activeCollectables.Remove (this);
			spawner = null;
		}
	}

	public void CreditCollectable()
	{

	}
}
