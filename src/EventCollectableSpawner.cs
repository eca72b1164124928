/*
 * Spawns up to MaximumNumberOfCollectables pooled pickups from startPosition, then tweens them out
 * to random points inside the X/Y limits while fading them in. On arrival they start drifting.
 * After autoCollectTimerDuration, any pickups not yet tapped are collected automatically: each one
 * pulses, fades, and follows a curved path to target before it despawns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;


public class EventCollectableSpawner : MonoBehaviour {
    [SerializeField]
    private GameObject collectablePrefab;
    [SerializeField]
    private Sprite[] sprites;
    [SerializeField]
    private Transform target;
    
    [SerializeField]
    private Vector2 startPosition;
    [SerializeField]
    private Vector2 XDistanceLimits;
    [SerializeField]
    private Vector2 YDistanceLimits;

    [SerializeField]
    private Vector3 curveDirectionLeft;
    [SerializeField]
    private Vector3 curveDirectionRight;
    

    private int collectablesToDistribute;

    [HideInInspector]
    public List<EventCollectable> activeCollectables  =   new List<EventCollectable>();

    [SerializeField]
    private float autoCollectTimerDuration            =     1.2f;
    [SerializeField]
    private int MaximumNumberOfCollectables			=      50;
    private Vector3	targetPos							=			Vector3.zero;
	
    /// <summary>
    /// The Vector3 is stored in a Vector2 field, so z is dropped.
    /// </summary>
    public void ExplodeFromPosition(int amountToDistribute, Vector3 fromPos)
    {
        startPosition = fromPos;
        Explode(amountToDistribute);
    }

	public void Explode(int amountToDistribute)
    {
        // Zero passes this check but spawns nothing, because count is 0 and the per-pickup
        // division never runs.
        if(amountToDistribute < 0)
        {
            return;
        }

        collectablesToDistribute = amountToDistribute;
		// For example, 120 gives count 50 and Amount 120/50 = 2 per pickup, because integer
		// division drops the remainder.
		int count = (collectablesToDistribute > MaximumNumberOfCollectables ? MaximumNumberOfCollectables : Mathf.FloorToInt(collectablesToDistribute));

		for(int i     =     0; i < count ; i++)
        {
			

			// Each move and fade lasts 1 minus its delay, so all pickups settle at 1s. For
			// example, a delay of 0.04 gives a duration of 0.96.
			float randomTweenDelay = (Random.Range (0f, 0.1f));
			Transform newT = PoolManager.Pools ["EventCurrency"].Spawn (collectablePrefab.transform);
			EventCollectable collectable        = newT.GetComponent<EventCollectable>();
            collectable.Init();
            if(sprites.Length > 0)
            {
                collectable.rnderer.sprite = sprites[Random.Range(0, sprites.Length)];
            }
			collectable.Amount                  =   collectablesToDistribute / count;
			activeCollectables.Add(collectable);
			collectable.transform.localScale = collectablePrefab.transform.lossyScale;
			
			collectable.transform.position = startPosition;
			collectable.transform.eulerAngles = new Vector3(0f,0f, Random.Range(-360, 360));
			collectable.spawner = this;
			// Clears tweens left on a reused pooled transform before new ones are started.
			collectable.transform.DOKill ();
			targetPos.x = Random.Range(XDistanceLimits.x, XDistanceLimits.y);
			targetPos.y = Random.Range(YDistanceLimits.x, YDistanceLimits.y);
            // The outward direction is used for drifting, and Update normalizes it by default.
            collectable.motionDriftingVelocity = targetPos - collectable.transform.position;
                
			collectable.transform.DOMove(targetPos, 1f - randomTweenDelay).SetEase(Ease.OutExpo).SetDelay(randomTweenDelay).OnComplete(()=>{OnCollectableStationary(collectable);});
			// Alpha starts at 0 so the DOFade below fades in from invisible.
			collectable.rnderer.color 			= 				new Color(collectable.rnderer.color.r,collectable.rnderer.color.g,collectable.rnderer.color.b,0);
			collectable.rnderer.DOFade(1f, 1f - randomTweenDelay).SetEase(Ease.OutExpo).SetDelay(randomTweenDelay);
              
           

		}

        StartCoroutine(Timer());
		Singleton<AudioManager>.Instance.PlaySFX (AudioConstants.SFX_CRYSTALS);
	}

    public void OnCollectableStationary(EventCollectable c)
    {
          c.isDrifting = true;
    }

    public void OnCollectableBeginCollect(EventCollectable c)
    {
        c.isDrifting = false;
    }

    /// <summary>
    /// Function to be called from the outside world.
    /// Does nothing if the collectable is not an active collectable
    /// </summary>
    /// <param name="c"></param>
    public void OnCollectableClicked(EventCollectable c, float maxDelay = .5f)
    {
        //spawn coin effect

        c.PlayGlow();

        //Animate collect
        float collectAnimDuration = 0.1f;
        // shake
        c.transform.DOScale(c.transform.localScale * 1.5f, collectAnimDuration).SetLoops(2, LoopType.Yoyo);
        // With maxDelay 0.5, the delay falls between 0.1 and 0.6s, so the fade lasts between 0.9
        // and 0.4s.
        float randomTweenDelay = (Random.Range(0f, maxDelay)) + collectAnimDuration;
        // Drifting stops when the fade starts, and Update switches to the decaying spin.
        c.rnderer.DOFade(0, 1f - randomTweenDelay).SetDelay(randomTweenDelay).OnPlay(()=>{OnCollectableBeginCollect(c);});

        // The Catmull-Rom path bends through a control point offset from the current position
        // before it reaches target.
        Vector3[] splinePath = new Vector3[] { c.transform.position + GetCurveDirection(c.transform), target.position };
        c.transform.DOPath(splinePath, .5f, PathType.CatmullRom, PathMode.Full3D, 10).SetDelay(randomTweenDelay).OnComplete(()=>{ OnCollectableReached(c); }).SetLookAt(0.01f, Vector3.left);


        


    }
    public Vector3 GetCurveDirection(Transform t)
    {
        // Pickups at or right of x = 0 use curveDirectionLeft, and those left of it use
        // curveDirectionRight.
        if (t.position.x >= 0)
        {
            return curveDirectionLeft;
        }
        else
        {
            return curveDirectionRight;
        }

    }
    public void ClickRemaining()
    {
        // Indexing in this loop is safe, because pickups leave the list only in Despawn, after
        // their path tween completes.
        for (int i = 0; i < activeCollectables.Count; i++)
        {
            OnCollectableClicked(activeCollectables[i], 0.5f);
        }
    }
    public IEnumerator Timer()
    {
        WaitForSeconds wait = 			new WaitForSeconds(autoCollectTimerDuration);

        yield return wait;

        ClickRemaining();
        yield return wait;
    }

    /// <summary>
    /// Despawn returns the pickup to the pool and removes it from activeCollectables.
    /// </summary>
    public void OnCollectableReached(EventCollectable c)
    {
        c.CreditCollectable();

        c.Despawn ();

    }
  
}
