/*
 * Shows combined fleet and player-ship DPS as text, and as a needle slider measured against the
 * current enemy's maximum health. Awake subscribes UpdateDPSBar to crystal changes, DPS
 * recalculations and player level changes. The needle only starts easing toward its target after
 * the player ship first spawns.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DPSMeter : MonoBehaviour {

	[SerializeField] private TextMeshProUGUI dpsText;
	[SerializeField] private RectTransform dpsNeedle;
	[SerializeField] private Slider dpsSlider;

	private float dpsTarget;
	private double dps;
	private bool _update;

	void Awake() {
		Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent += StartUpdatingDPSNeedle;
		Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyChangedEvent += UpdateDPSBar;
		Singleton<FleetManager>.Instance.DPSCalculationEvent += UpdateDPSBar;
		Singleton<GameManager>.Instance.PlayerShipObject.LevelData.LevelChangedEvent += UpdateDPSBar;
	}

	private void StartUpdatingDPSNeedle() {
		_update = true;
		dpsSlider.value = 0f;
		Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerShipSpawnedEvent -= StartUpdatingDPSNeedle;
	}

	// Update is called once per frame
	void Update () {
		if(!_update) {
			return;
		}

		// Moves a deltaTime × 1.5 share of the remaining gap each frame, so the needle eases
		// toward the target.
		dpsSlider.value = Mathf.Lerp(dpsSlider.value, dpsTarget, Time.deltaTime * 1.5f);
	}

	public void UpdateDPSBar() {
		dps = Singleton<FleetManager>.Instance.EffectiveDPS + Singleton<GameManager>.Instance.PlayerShipObject.ShipDPS;

		dpsText.text = dps.DoubleToFormattedString();

		// Zero maximum health sets the target to 0 instead of dividing by it.
		if(Singleton<EnemyShipManager>.Instance.MaximumHealth == 0) {
			dpsTarget = 0f;
		}
		else {
			// Capped at 1.1, so DPS of 600 against 500 health (ratio 1.2) shows as 1.1.
			dpsTarget = Mathf.Clamp((float)(dps / Singleton<EnemyShipManager>.Instance.MaximumHealth) , 0f, 1.1f);
		}
	}
}
