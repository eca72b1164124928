/*
 * Drives one ability button. Init binds it to an ability and subscribes to the game's pause and
 * unpause events. TriggerAbility uses the ability only when the ability reports Available and the
 * local canUse flag is set. ChangeState restyles the timer fill, the text and the icon, sets
 * canUse, and can ask for a short particle burst. If the icon is inactive at that moment, the
 * burst waits until OnEnable. Pausing clears canUse and unpausing sets it again, but only while
 * the ability is Available.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.EventSystems;

public class AbilityIcon : MonoBehaviour
{
    public Image Icon;
    public Button SelfButton;
    public Image abilityTimer;
    public TextMeshProUGUI TimerText;

    [SerializeField] private ParticleSystem particleEffect;

    private float CurrentCooldown;
    private AbilityBase CurrentAbility;
    private bool playParticleOnEnable;

    /// <summary>
    /// Local gate on top of the ability's own state; ChangeState and the pause handlers toggle it.
    /// </summary>
    private bool canUse = true;

    /// <summary>
    /// Must run before TriggerAbility or the pause handlers, which dereference CurrentAbility. If
    /// SelfButton is left unassigned, it falls back to the Button on the same GameObject.
    /// </summary>
    public void Init(AbilityBase ability)
    {
        if (SelfButton == null)
        {
            SelfButton = GetComponent<Button>();
        }

        CurrentAbility = ability;
        GameManager.Instance.GamePauseEvent += OnPause;
        GameManager.Instance.GameUnPauseEvent += OnUnPuase;
    }

    /// <summary>
    /// Starts the particle effect without the 1.5-second auto-hide that PlayParticle schedules.
    /// </summary>
    public void Unlock()
    {
        gameObject.SetActive(true);
        Activate();

        particleEffect.gameObject.SetActive(true);
        particleEffect.Play();
    }

    public void ChangeState(bool isAvailable, Color fillColor, Color iconColor, bool playParticle = false)
    {
        // The fill is reset to full whatever the state, and the timer text shows only while the
        // ability is unavailable.
        abilityTimer.fillAmount = 1;
        abilityTimer.color = fillColor;
        TimerText.color = fillColor;
        Icon.color = iconColor;
        TimerText.gameObject.SetActive(!isAvailable);
        if(isAvailable)
        {
            Activate();
        }
        else
        {
            Deactivate();
        }

        if(playParticle)
        {
            if(gameObject.activeInHierarchy)
            {
                PlayParticle();
            }
            else
            {
                playParticleOnEnable = true;
            }
        }
        else
        {
            // A false playParticle cancels any burst still waiting for OnEnable.
            playParticleOnEnable = false;
        }
    }

    public void TriggerAbility()
    {
        // Failing either check plays the fail sound and returns, so neither the ability nor the
        // analytics event fires.
        if(CurrentAbility.CurrentAbilityState != AbilityState.Available || !canUse)
        {
            AudioManager.Instance.PlaySFX(AudioConstants.UI_BUTTON_FAIL);
            return;
        }

        CurrentAbility.UseAbility();

        // For example, research level 3 and ability index 2 give
        // "AbilityEvent:Timeline_3:Ability_2:Used".
        AnalyticsHandler.Instance.RaiseAnalyticsEvent("AbilityEvent:Timeline_" + ResearchHandler.Instance.ResearchLevel + ":Ability_" + CurrentAbility.AbilityIndex + ":Used");
    }

    private void PlayParticle()
    {
        // The flag is cleared first so that a later OnEnable does not replay a burst that is
        // already playing.
        playParticleOnEnable = false;
        particleEffect.gameObject.SetActive(true);
        particleEffect.Play();
        // DOTween calls HideParticle 1.5 seconds later, which stops the effect and hides it again.
        DOVirtual.DelayedCall(1.5f, HideParticle);
    }

    private void HideParticle()
    {
        particleEffect.Stop();
        particleEffect.gameObject.SetActive(false);
    }

    private void OnPause()
    {
        // Abilities in other states keep their canUse value across a pause.
        if(CurrentAbility.CurrentAbilityState == AbilityState.Available)
        {
            Deactivate();
        }
    }

    private void OnUnPuase()
    {
        if(CurrentAbility.CurrentAbilityState == AbilityState.Available)
        {
            Activate();
        }
    }

    private void OnEnable()
    {
        if(playParticleOnEnable)
        {
            PlayParticle();
        }
    }

    public void Activate()
    {
        canUse = true;
    }

    public void Deactivate()
    {
        canUse = false;
    }
}
