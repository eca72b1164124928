/*
 * Ship upgrade overlay. ShowUpgrade pauses the game and snaps the parts of all lower levels into
 * place. It then tweens the given level's parts in, either one top or bottom piece or a left and
 * right pair, as animInfo at the same index says. Each landing plays a particle and shakes the
 * ship, while the panel image darkens, the base ship fades in and the texts fade in after one
 * second. When the sequence ends, the overlay fades out, unpauses the game and deactivates itself.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanel : MonoBehaviour
{
   #region Veriables

   [SerializeField]
   private TextMeshProUGUI stateTxt;

   [SerializeField]
   private TextMeshProUGUI phaseBonus;

   [SerializeField]
   private Image self;

   [SerializeField]
   private CanvasGroup selfGroup;

   [SerializeField]
   private Image baseShip;

   /// <summary>
   /// Indexed by upgrade level in step with animInfo. Each level fills either its top or bottom
   /// entry, or its left and right entries.
   /// </summary>
   [SerializeField]
   private List<ShipUpgradeAnimationPartSet> parts;

   [SerializeField]
   private AnimationCurve curve;

   [SerializeField]
   public List<ShipUpgradeAnimationInfo> animInfo;

   [SerializeField]
   private ParticleSystem left_particle;

   [SerializeField]
   private ParticleSystem right_particle;

   [SerializeField]
   private ParticleSystem top_particle;
   [SerializeField]
   private ParticleSystem bottom_particle;

   [SerializeField]
   private RectTransform shipRect;

   private int currentUpgradeLevel;

   #endregion

   #region Getter/Setter

   public AnimationCurve Curve
   {
      get { return curve; }
   }
   #endregion

   #region MonoBehaviour Callbacks
   #endregion

   #region Public
   public void PlayParticle(ParticleSystem ps)
   {
      ps.Play(true);
      ShakeShip();
   }

   public void ShowUpgrade(int level, string stateName)
   {
      // Both texts start transparent so the delayed fades below can bring them in.
      stateTxt.color = new Color(255, 255, 255, 0);
      phaseBonus.color = new Color(255, 255, 255, 0);
      selfGroup.alpha = 1;
      selfGroup.blocksRaycasts = true;
      InitializeBaseShip(level);

      // The pause is keyed to this panel and released by StopPausing in RemoveBlockRaycast.
      GameManager.Instance.RequestPause(this);
      currentUpgradeLevel = level;

      int newCurrentUpgradeLevel = currentUpgradeLevel;

      Sequence seq = DOTween.Sequence();

      // level indexes animInfo and parts directly, so it must be below both counts.
      if (animInfo[newCurrentUpgradeLevel].isSingular)
      {
         if (animInfo[newCurrentUpgradeLevel].isBottom)
         {
            // Every slide waits 0.5 s and runs 0.75 s on the curve. All are inserted at time 0, so
            // a left and right pair moves together.
            seq.Insert(0, parts[newCurrentUpgradeLevel].bottom.rectTransform.DOAnchorPosY(animInfo[newCurrentUpgradeLevel].endPositionSingular.y, 0.75f, false).SetEase(curve).OnComplete(() =>
            {
               PlayParticle(bottom_particle);
            }).SetDelay(0.5f));
         }
         else
         {
            seq.Insert(0,
               parts[newCurrentUpgradeLevel].top.rectTransform.DOAnchorPosY(
                  animInfo[newCurrentUpgradeLevel].endPositionSingular.y,
                  0.75f, false).SetEase(curve).OnComplete(() =>
                  {
                     PlayParticle(top_particle);
                  }).SetDelay(0.5f));
         }
      }
      else
      {
         seq.Insert(0,
         parts[newCurrentUpgradeLevel].left.rectTransform.DOAnchorPosX(animInfo[newCurrentUpgradeLevel].endPositionLeft.x,
            0.75f, false).SetEase(curve).OnComplete(() =>
            {
               PlayParticle(left_particle);
            }).SetDelay(0.5f));

         seq.Insert(0,
            parts[newCurrentUpgradeLevel].right.rectTransform.DOAnchorPosX(animInfo[newCurrentUpgradeLevel].endPositionRight.x,
               0.75f, false).SetEase(curve).OnComplete(() =>
               {
                  PlayParticle(right_particle);
               }).SetDelay(0.5f));
      }


      // Runs when every inserted tween, delays included, has finished, about 1.25 s in.
      seq.OnComplete(EndUpgrade);
      stateTxt.text = stateName;
      stateTxt.DOFade(1, 0.5f).SetDelay(1);
      // The multiplier is shown as a percentage; for example, 0.5 gives "+50".
      phaseBonus.text = "+" + GameManager.Instance.PlayerShipObject.Config.FleetDPSMultiplier[level] * 100 +
                        "% Fleet DPS to tap damage added";
      phaseBonus.DOFade(1, 0.5f).SetDelay(1);
      FadeToBlack();
      AudioManager.Instance.PlaySFX(AudioConstants.UI_UPGRADE);
   }

   public void InitializeBaseShip(int level)
   {
      int newLevel = level;
      // A negative level counts as 0, so no parts are placed.
      if (newLevel < 0)
         newLevel = 0;

      // Only the levels below the given one are snapped, which leaves the current level's parts
      // for ShowUpgrade to animate.
      for (int i = 0; i < newLevel; i++)
      {
         if (animInfo[i].isSingular)
         {
            if (animInfo[i].isBottom)
            {
               parts[i].bottom.rectTransform.anchoredPosition = animInfo[i].endPositionSingular;
            }
            else
            {
               parts[i].top.rectTransform.anchoredPosition = animInfo[i].endPositionSingular;
            }
         }
         else
         {
            parts[i].left.rectTransform.anchoredPosition = animInfo[i].endPositionLeft;
            parts[i].right.rectTransform.anchoredPosition = animInfo[i].endPositionRight;
         }
      }
   }

   private void FadeToBlack()
   {
      self.DOFade(0.7f, 0.75f).OnComplete(ShowBaseShip);
   }

   private void ShowBaseShip()
   {
      baseShip.DOFade(1, 0.5f);
   }

   private void EndUpgrade()
   {
      // The panel image starts fading 1.45 s after the sequence ends and the whole group at 1.75
      // s. The group fade's completion unpauses the game and hides the panel.
      self.DOFade(0, 0.25f).SetDelay(1.45f);
      selfGroup.DOFade(0f, 0.15f).SetDelay(1.75f).OnComplete(RemoveBlockRaycast);
   }

   public void ShakeShip()
   {
      // Each shake ends with ResetShip putting the ship back at anchored position zero, so two
      // overlapping shakes still finish centred.
      shipRect.DOShakeAnchorPos(0.3f, 20f, 30).OnComplete(ResetShip);
   }

   public void RemoveBlockRaycast()
   {
      selfGroup.blocksRaycasts = false;
      GameManager.Instance.StopPausing(this);
      gameObject.SetActive(false);
   }

   public void ResetShip()
   {
      shipRect.anchoredPosition = Vector3.zero;
   }

   #endregion

   #region Private

   #endregion

   #region Coroutines

   #endregion

   #region Editor Callbacks

   /// <summary>
   /// Editor helper that moves each part 1200 units outward along its slide axis and sets the group
   /// transparent. It loops to parts.Count, so animInfo needs at least that many entries.
   /// </summary>
   public void RollbackAnims()
   {
      for (int i = 0; i < parts.Count; i++)
      {
         if (animInfo[i].isSingular)
         {
            if (animInfo[i].isBottom)
            {
               parts[i].bottom.rectTransform.anchoredPosition = new Vector2(
                  parts[i].bottom.rectTransform.anchoredPosition.x,
                  -1200f);
            }
            else
            {
               parts[i].top.rectTransform.anchoredPosition = new Vector2(parts[i].top.rectTransform.anchoredPosition.x,
                  1200f);
            }
         }
         else
         {
            parts[i].left.rectTransform.anchoredPosition = new Vector2(-1200f,
               parts[i].left.rectTransform.anchoredPosition.y);
            parts[i].right.rectTransform.anchoredPosition = new Vector2(1200f,
               parts[i].right.rectTransform.anchoredPosition.y);
         }
      }
      selfGroup.alpha = 0;
   }

   #endregion
}

/// <summary>
/// isSingular chooses a single piece at endPositionSingular, with isBottom picking bottom over top.
/// Otherwise the left and right pieces use their own end positions.
/// </summary>
[System.Serializable]
public class ShipUpgradeAnimationInfo
{
   public Vector2 endPositionLeft;
   public Vector2 endPositionRight;
   public Vector2 endPositionSingular;
   public bool isSingular;
   public bool isBottom;
}

[System.Serializable]
public class ShipUpgradeAnimationPartSet
{
   public Image left;
   public Image right;
   public Image top;
   public Image bottom;
}
