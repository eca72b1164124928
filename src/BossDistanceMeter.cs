/*
 * Shows progress through the current galaxy's boss levels as a slider with markers, and slides the
 * meter on and off screen. Init subscribes SetProgress to level changes and CreateMarkers to
 * galaxy unlocks, then builds once. CreateMarkers caches the galaxy's boss count and star-map
 * strip, or switches to endless text and hides the slider past the last galaxy. SetProgress tweens
 * the slider toward a value derived from the completed-level count. When the tween ends,
 * CheckMarkerSprites picks each marker's sprite by comparing its height with the slider ship's.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BossDistanceMeter : MonoBehaviour {

	[SerializeField] private RectTransform selfRect;
	[SerializeField] private BossDistanceMarker markerPrefab;
	[SerializeField] private TextMeshProUGUI progressTxt;
	[SerializeField] private TextMeshProUGUI galaxyTxt;
	[SerializeField] private Slider progressSlider;
	[SerializeField] private RectTransform sliderHolder;
	[SerializeField] private RectTransform sliderShip;
	[SerializeField] private int targetIndex;
	[SerializeField] private float scrollOffset;
	[SerializeField] private Sprite pendingMarker;
	[SerializeField] private Sprite travelledMarker;
	[SerializeField] private float inPos;
	[SerializeField] private float outPos;

	[SerializeField] private List<BossDistanceMarker> markers;
	private int bossesForCurrentGalaxy;
	private int galaxyLevel;
	private SectorStrip currentSectorStrip;
	private Tweener progressTween;

	public void Init() {
		Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent += SetProgress;
		Singleton<EnemyShipManager>.Instance.OnGalaxyUnlockedEvent += CreateMarkers;
		CreateMarkers();
	}

	public void GetIn() {
		// Killing the running slide first keeps a GetIn and a Remove from fighting over the X
		// position.
		selfRect.DOKill();
		selfRect.DOAnchorPosX(inPos, 0.25f);
	}

	public void Remove() {
		selfRect.DOKill();
		selfRect.DOAnchorPosX(outPos, 0.25f);
	}

	public void CreateMarkers() {
		galaxyLevel = Singleton<EnemyShipManager>.Instance.LevelData.GalaxyLevel;
		if (galaxyLevel > Singleton<EnemyShipManager>.Instance.LevelData.totalGalaxies) {
			galaxyTxt.text = "Endless\nSpece";
			progressSlider.gameObject.SetActive(false);
			return;
		}

		// galaxyLevel is 1-based, so galaxy 1 reads Galaxies[0] and star-map strip 0.
		bossesForCurrentGalaxy = Singleton<EnemyShipManager>.Instance.Config.Galaxies[galaxyLevel - 1].Levels;
		currentSectorStrip = Singleton<UIManager>.Instance.starMapHandler.GetStrip(galaxyLevel - 1);

		progressSlider.gameObject.SetActive(true);
		// Reset to empty so the first tween for a newly entered galaxy starts from zero.
		progressSlider.value = 0f;
		CheckMarkerSprites();
		SetProgress();
	}

	private void SetProgress() {
		// Only one progress tween drives the slider at a time.
		if (progressTween != null) {
			progressTween.Kill();
		}

		if (galaxyLevel > Singleton<EnemyShipManager>.Instance.LevelData.totalGalaxies) {
			galaxyTxt.text = "Endless\nSpece";
			return;
		}


		// The slider is left as it is only when both hold: it is already full, and no boss has
		// been destroyed in this galaxy.
		if (progressSlider.value == 1f && Singleton<EnemyShipManager>.Instance.LevelData.BossesDestroyedThisGalaxy == 0) {
			//just complate
			return;
		}

		galaxyTxt.text = $"Galaxy {galaxyLevel}\n<sprite=4> {currentSectorStrip.pastLevelCount + Singleton<EnemyShipManager>.Instance.LevelData.BossesDestroyedThisGalaxy}/{currentSectorStrip.target}";

		float startVal = progressSlider.value;
		float endVal = 0f;
		// A count of -1 fills the slider completely; otherwise each level adds 0.1 plus
		// scrollOffset, e.g. 3 levels with scrollOffset 0.02 give 0.36.
		int completedLevels = Singleton<EnemyShipManager>.Instance.LevelData.levelsCompletedForCurrentArea;
		if (completedLevels == -1) {
			endVal = 1f;
		}
		else {
			endVal = completedLevels * (0.1f + scrollOffset);
		}
		// The sprites are updated only after the 0.2 s tween ends, once the ship has reached its
		// new spot.
		progressTween = DOVirtual.Float(startVal, endVal, 0.2f, (f) => {
			progressSlider.value = f;
		}).OnComplete(CheckMarkerSprites);


	}

	private void CheckMarkerSprites() {
		for (int i = 0; i < markers.Count; i++) {
			// The first marker is skipped, so its sprite is never changed here.
			if (i == 0) {
				continue;
			}
			// Uses world Y: markers at or below the slider ship count as travelled.
			markers[i].img.sprite = markers[i].selfRect.position.y <= sliderShip.position.y ? travelledMarker : pendingMarker;
		}
	}
}
