/*
 * Controls the player's shield sprite and glow. Awake caches the bounds and hides the shield, and
 * Activate shows it with a short blink. Each hit spawns a pooled impact effect and tints the
 * sprite and glow toward impact colours, then fades them back. The static
 * ShieldController.isCritical flag replaces that tint with a camera shake, and through SetCritical
 * it makes the sprite pulse endlessly in the critical colour.
 */
using UnityEngine;
using DG.Tweening;

public class Shield : MonoBehaviour
{
	[SerializeField] private Color defaultColor;
	[SerializeField] private Color criticalColor;

	[SerializeField] private Color defaultImpactColor;
	[SerializeField] private Color criticalImpactColor;

	[SerializeField] private float shieldRadius;
	[SerializeField] private float fadeInDuration;
	[SerializeField] private float fadeOutDuration;
	public Ease easingCurve;

	[SerializeField] private Color defaultGlowColor;
	[SerializeField] private Color defaultGlowImpactColor;
	[SerializeField] private float fadeInGlowDuration;
	[SerializeField] private float fadeOutGlowDuration;
	public Ease easingCurveGlow;

	[SerializeField] private float impactRotationOffset = 45f;

	private SpriteRenderer spRenderer;
	public SpriteRenderer spRendererGlow;
	private CapsuleCollider2D capCollider;
	private Vector3 effectPosition;
	private Bounds rendererBounds;
	private Tween criticalColorTween;
	private Bounds _colliderBounds;
	public Bounds bounds
	{
		get
		{
			return _colliderBounds;
		}
	}

	public void Awake()
	{
		spRenderer = GetComponent<SpriteRenderer>();
		capCollider = GetComponent<CapsuleCollider2D>();
		spRenderer.color = defaultColor;
		rendererBounds = spRenderer.bounds;
		// Bounds is a struct copied once here, so the bounds property keeps reporting the startup
		// position even after the shield moves.
		_colliderBounds = capCollider.bounds;

		DeActivate();
	}

	public void Activate()
	{
		capCollider.enabled = true;
		gameObject.SetActive(true);

		// A yoyo with three loops fades to full alpha, back, and up again, so the blink ends
		// opaque.
		spRenderer.DOFade(1f, 0.1f).SetLoops(3, LoopType.Yoyo);
	}

	public void DeActivate()
	{
		
		capCollider.enabled = false;
		gameObject.SetActive(false);

		// Stops any running blink or colour tween on the sprite, the critical pulse included, so
		// none keeps running while the shield is hidden.
		spRenderer.DOKill();
	}

	//Shield Show Up After Sucessfull Hit
	private void ShowImpact()
	{
		// While critical, the pulsing tween is left running and only the camera shakes.
		if (ShieldController.isCritical)
		{
			Singleton<CameraShake>.Instance.ShakeCamera(0.075f, 0.1f);
			return;
		}
		// Killing first stops a pulse or an earlier impact tint, so the new tint starts from the
		// current colour.
		spRenderer.DOKill();
		spRenderer.DOColor(defaultImpactColor, fadeInDuration).SetEase(easingCurve).OnComplete(() => FadeOut());

		//Glow
		spRendererGlow.DOKill();
		spRendererGlow.DOColor(defaultGlowImpactColor, fadeInGlowDuration).SetEase(easingCurveGlow);
	}

	//This function gets called from ShowImpact function OnComplete
	//Needed to give feeling of Shield Impact
	public void FadeOut()
	{
		spRenderer.DOColor(defaultColor, fadeOutDuration).SetEase(Ease.InExpo);

		//Glow
		spRendererGlow.DOColor(defaultGlowColor, fadeOutGlowDuration).SetEase(Ease.InExpo);
	}

	/// <summary>
	/// A null effect skips the colour tint as well as the spawn.
	/// </summary>
	public void ShowShieldDamage(Vector3 impactPos, float impactAngle, ParticleSystem impactEffect)
	{
		if (impactEffect == null)
			return;

		//Setting up Impact
		ShowImpact();

		var p = PathologicalGames.PoolManager.Pools["Particles"].Spawn(impactEffect.transform);
		p.position = impactPos;
		p.rotation = Quaternion.Euler(0, 0, impactAngle + impactRotationOffset);

		// The spawned effect returns to the pool half a second after its main duration.
		PathologicalGames.PoolManager.Pools["Particles"].Despawn(p, impactEffect.main.duration + 0.5f);
	}

	public void SetCritical()
	{
		// The previous pulse is killed before a new one starts, so two endless loops never tween
		// the same colour.
		if (criticalColorTween != null)
		{
			criticalColorTween.Kill();
		}
		spRenderer.DOKill();

		if (ShieldController.isCritical)
		{
			criticalColorTween = spRenderer.DOColor(criticalImpactColor, 0.2f).SetLoops(-1, LoopType.Yoyo);
		}
		else
		{
			criticalColorTween = null;
			spRenderer.DOColor(defaultColor, 0.8f).SetEase(Ease.InExpo);

		}

	}
}
