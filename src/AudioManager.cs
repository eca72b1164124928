/*
 * Sets and keeps the game's music and sound-effect volumes on top of AudioController's named
 * categories, and wraps its play, stop and unload calls. Init must run first: it records each
 * category's configured volume as the default, reads the two on/off flags from ObscuredPrefs,
 * starts the intro music and applies the flags. Load, the toggles and UnMuteBGM then use those
 * recorded defaults whenever a category is on. The BGM fades share one stored tween, so a newer
 * fade or turning music off cancels the older one. The SFX dip in SetToDockOpenVolume is not
 * tracked, and ResetVolume relinks the UI category when it ends. AudioConstants maps boss attacks
 * and game events to the item names passed to these methods.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : Singleton<AudioManager>, ISaveable
{
    /// <summary>
    /// These hold the configured BGM and SFX category volumes captured in Init. SetMusic, SetSFX
    /// and UnMuteBGM restore to them, so they stay 0 until Init has run.
    /// </summary>
    private float defaultMusicVolume;
    private float defaultSFXVolume;
    /// <summary>
    /// This is the SFX level that ResetVolume fades back to. SetSFX sets it to 0 or the default,
    /// and SetToDockOpenVolume overwrites it with the live SFX volume just before lowering it.
    /// </summary>
    private float currentSFXVolume;

    /// <summary>
    /// This is the fraction of the current SFX volume kept while lowered; with 0.2, an SFX volume
    /// of 0.8 fades to 0.16.
    /// </summary>
    [SerializeField] private float volumeDecreaseFactor = 0.2f;
    /// <summary>
    /// Save writes both flags and Init reads them back. Changing them directly only takes effect
    /// once SetMusic or SetSFX runs through Load or the toggles.
    /// </summary>
    public bool isMusicOn = true;
    public bool isSFXOn = true;

    /// <summary>
    /// Only BGM fades are stored here. Each new fade, and turning music off, kills the previous one
    /// so two tweens never write the BGM volume at once.
    /// </summary>
    private DG.Tweening.Tweener audioTween;

    /* AUDIO INIT & TOGGLE */
    public void Init()
    {
        // These are read before any flag is applied, because SetMusic and SetSFX may set the
        // categories to 0 and the configured value would be lost.
        defaultMusicVolume = AudioController.GetCategory("BGM").Volume;
        defaultSFXVolume = AudioController.GetCategory("SFX").Volume;
        // Both flags default to true when no saved value exists.
        isMusicOn = ObscuredPrefs.GetBool("PlayMusic", true);
        isSFXOn = ObscuredPrefs.GetBool("PlaySfx", true);

        // The intro track starts before the flags are applied; with music off, SetMusic then
        // zeroes the BGM category so it plays silently.
        PlayBGM(AudioConstants.BGM_INTRO);

        SetMusic();
        SetSFX();
    }

    /// <summary>
    /// Only the two flags are written, under the same keys Init reads; the volumes themselves are
    /// not saved.
    /// </summary>
    public void Save()
    {
        ObscuredPrefs.SetBool("PlayMusic", isMusicOn);
        ObscuredPrefs.SetBool("PlaySfx", isSFXOn);
    }

    /// <summary>
    /// Reapplies the current flags to the categories and relies on Init having already captured the
    /// default volumes.
    /// </summary>
    public void Load()
    {
        SetMusic();
        SetSFX();
    }

    private void SetMusic()
    {
        if (!isMusicOn)
        {
            // A running UnMuteBGM fade would otherwise keep raising the volume after it has been
            // forced to 0.
            if (audioTween != null)
            {
                audioTween.Kill();
            }
            AudioController.GetCategory("BGM").Volume = 0;
        }
        else
        {
            // Restores the default at once, with no fade.
            AudioController.GetCategory("BGM").Volume = defaultMusicVolume;
        }
    }

    private void SetSFX()
    {
        if (!isSFXOn)
        {
            AudioController.GetCategory("SFX").Volume = 0;
            // currentSFXVolume follows the category, so a later ResetVolume returns to the on/off
            // level rather than an older one.
            currentSFXVolume = 0;
        }
        else
        {
            AudioController.GetCategory("SFX").Volume = defaultSFXVolume;
            currentSFXVolume = defaultSFXVolume;
        }
    }

    /* PLAY & STOP AUDIO */
    public void PlayBGM(string audioName)
    {
        // only play bgm if not already playing bgm
        if (!AudioController.IsPlaying(audioName))
        {
            // IsPlaying is checked for this item name only, so a different track is still passed
            // to PlayMusic while another plays.
            AudioController.PlayMusic(audioName, 1f, 0f, 0f);
        }
    }

    public void PlayPlaylist(string audioName)
    {
        // only play playlist music if not already playing playlist music
        if (!AudioController.IsPlaylistPlaying())
        {
            // The check looks at whether any playlist is playing, not this name, so a request for
            // a different playlist is ignored while one runs.
            AudioController.PlayMusicPlaylist(audioName);
        }
    }

    public void PlaySFX(string audioName)
    {
        AudioController.Play(audioName);
    }

    public void PlaySFX(string audioName, float delay)
    {
        // The audio item's configured volume is looked up and passed explicitly so the delay can
        // be supplied in the same call.
        AudioController.Play(audioName, AudioController.GetAudioItem(audioName).Volume, delay, 0f);
    }

    public void StopClip(string audioName)
    {
        AudioController.Stop(audioName);
    }

    /// <summary>
    /// A fadeOutTime of 0 is passed through to AudioController unchanged.
    /// </summary>
    public void StopCategory(string category, float fadeOutTime = 0)
    {
        AudioController.StopCategory(category, fadeOutTime);
    }

    /* MUSIC VOLUME FADING */
    public void MuteBGM()
    {
        // Killing first lets MuteBGM start from whatever level an earlier fade reached.
        if (audioTween != null)
        {
            audioTween.Kill();
        }

        // Fades the BGM category from its current volume to 0 over 5 seconds. isMusicOn is left
        // unchanged, so UnMuteBGM can bring the music back.
        audioTween = DG.Tweening.DOVirtual.Float(AudioController.GetCategory("BGM").Volume, 0, 5f, f => { AudioController.GetCategory("BGM").Volume = f; });
    }

    public void UnMuteBGM()
    {
        // The old tween is killed even when music is off, so an in-progress MuteBGM stops where it
        // is and the volume is not restored.
        if (audioTween != null)
        {
            audioTween.Kill();
        }
        if (!isMusicOn)
        {
            return;
        }

        // Fades up to the recorded default over 5 seconds, for example from 0 to a default of 0.6,
        // starting from any level a killed fade left.
        audioTween = DG.Tweening.DOVirtual.Float(AudioController.GetCategory("BGM").Volume, defaultMusicVolume, 5f, f => { AudioController.GetCategory("BGM").Volume = f; });
    }
    
    /* GENERAL SFX FADING */
    public void SetToDockOpenVolume()
    {
        // Captures the live SFX volume rather than the default, so a partly faded level is what
        // ResetVolume later returns to.
        currentSFXVolume = AudioController.GetCategory("SFX").Volume;

        // With SFX silent there is nothing to lower. The UI category stays linked, and ResetVolume
        // later fades from 0 to 0 and relinks it.
        if (currentSFXVolume == 0f)
        {
            return;
        }

        // unlink UI category from SFX category
        AudioController.GetCategory("UI").parentCategory = null;
        // Both ends come from the same captured volume; 0.8 fades to 0.8 * 0.2 = 0.16 over 0.4
        // seconds. This tween is not stored, so the BGM fades never kill it.
        float current = currentSFXVolume;
        DG.Tweening.DOVirtual.Float(current, currentSFXVolume * volumeDecreaseFactor, 0.4f, f => { AudioController.GetCategory("SFX").Volume = f; });
    }

    public void ResetVolume()
    {
        // Fades from the live SFX volume back to currentSFXVolume over 0.4 seconds. The UI
        // category is relinked only on completion, so it stays detached for the whole fade.
        float current = AudioController.GetCategory("SFX").Volume;
        DG.Tweening.DOVirtual.Float(current, currentSFXVolume, 0.4f, f => { AudioController.GetCategory("SFX").Volume = f; }).OnComplete(() =>
        {
            // link UI category to SFX category
            AudioController.GetCategory("UI").parentCategory = AudioController.GetCategory("SFX");
        });
    }

    /* AUDIO LOAD/UNLOAD */
    public void UnloadCategory(string category)
    {
        // The clips are unloaded while the category still exists, and only then is the category
        // removed from AudioController.
        AudioController.GetCategory(category).UnloadAllAudioClips();
        AudioController.RemoveCategory(category);
    }

    public void UnloadAudio(string clipName)
    {
        // The clip is stopped before its audio data is unloaded and its item removed.
        AudioController.Stop(clipName);
        AudioController.GetAudioItem(clipName).UnloadAudioClip();
        AudioController.RemoveAudioItem(clipName);
    }

    /* SETTINGS BUTTON CALLBACKS */
    public void ToggleSFX()
    {
        // Flips the flag, reports the new state to analytics, then applies it. Nothing is
        // persisted until Save is called.
        isSFXOn = !isSFXOn;

        if (isSFXOn)
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:SFX_On");
        }
        else
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:SFX_Off");
        }

        SetSFX();
    }

    public void ToggleMusic()
    {
        // Follows the same sequence as ToggleSFX for the BGM category; turning music off also
        // kills any BGM fade inside SetMusic.
        isMusicOn = !isMusicOn;

        if (isMusicOn)
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Music_On");
        }
        else
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:Music_Off");
        }

        SetMusic();
    }
}

/// <summary>
/// Holds the item names passed to AudioManager and AudioController, grouped as music, gameplay
/// sounds, UI sounds and comic sounds.
/// </summary>
public static class AudioConstants
{
    /// <summary>
    /// Boss attack kinds; GetBossAtk_Audio maps each one to its own sound item name.
    /// </summary>
    public enum BOSS_ATKS
    {
        BOSSATK_ARC,
        BOSSATK_CHARGED,
        BOSSATK_DIAGONAL,
        BOSSATK_DUAL_LZ,
        BOSSATK_LASER,
        BOSSATK_LIGHTENING,
        BOSSATK_SIDE,
        BOSSATK_MULTIARM,
        BOSSATK_SWINGING,
        BOSSATK_BASIC
    };

    public static string GetBossAtk_Audio(BOSS_ATKS atk)
    {
        // Every enum member has its own case. The default returns the same name as BOSSATK_BASIC,
        // so an int cast to BOSS_ATKS outside the defined values still yields a sound name.
        switch (atk)
        {
            case BOSS_ATKS.BOSSATK_ARC: return ("Boss_Arc");
            case BOSS_ATKS.BOSSATK_CHARGED: return ("Boss_Charged");
            case BOSS_ATKS.BOSSATK_DIAGONAL: return ("Boss_Diagonal");
            case BOSS_ATKS.BOSSATK_DUAL_LZ: return ("Boss_Dual_Laser");
            case BOSS_ATKS.BOSSATK_LASER: return ("Boss_Laser");
            case BOSS_ATKS.BOSSATK_LIGHTENING: return ("Boss_Lightening");
            case BOSS_ATKS.BOSSATK_SIDE: return ("Boss_Side");
            case BOSS_ATKS.BOSSATK_MULTIARM: return ("Boss_MultiArm");
            case BOSS_ATKS.BOSSATK_SWINGING: return ("Boss_Swinging");
            case BOSS_ATKS.BOSSATK_BASIC: return ("Boss_Basic");
            default: return ("Boss_Basic");
        }
    }

    /// <summary>
    /// Init plays BGM_INTRO when audio starts up.
    /// </summary>
    public static string BGM_INTRO = "INTRO_BGM";
    public static string BGM_MAIN = "Default_BGM";
    public static string BGM_MAIN_2 = "Default_BGM_2";
    public static string BGM_BOSS = "Boss_BGM";

    public static string SFX_PROJECTILE_PLAYER = "Projectile_Player";
    public static string SFX_PROJECTILE_PLAYER_DUAL = "Projectile_Player_Dual";
    public static string SFX_PROJECTILE_ARCANE = "Projectile_Arcane";
    public static string SFX_PROJECTILE_VOID = "Projectile_Void";
    public static string SFX_PROJECTILE_INFERNAL = "Projectile_Infernal";
    public static string SFX_PROJECTILE_ANTIMATTER = "Projectile_Antimatter";
    public static string SFX_IMPACT_PLAYER = "Impact_Player";
    public static string SFX_IMPACT_PLAYER_DUAL = "Impact_Player_Dual";
    public static string SFX_IMPACT_VOID = "Impact_Void";
    public static string SFX_IMPACT_INFERNAL = "Impact_Infernal";
    public static string SFX_IMPACT_ARCANE = "Impact_Arcane";
    public static string SFX_IMPACT_SHIELD = "Impact_Shield";
    public static string SFX_EXPLOSION = "Explosion";
    public static string SFX_SWARM_EXPLOSION = "Swarm Explosion";
    public static string SFX_WARPDRIVE = "Warp Drive";
    public static string SFX_ENEMY = "Enemy Entry";
    public static string SFX_MINIBOSS = "Mini Boss Entry";
    public static string SFX_MEGABOSS = "Mega Boss Entry";
    public static string SFX_MEGABOSS_SCAN = "Mega Boss Scan";
    public static string SFX_DAILYBOSS = "Daily Boss Entry";
    public static string SFX_BOSS_USED_ABILITY = "Boss Ability";
    public static string SFX_BOSS_FLED = "Boss Fled";
    public static string SFX_GOLD = "Gold Credit";
    public static string SFX_CRYSTALS = "Crystal Credit";
    public static string SFX_DATA = "Data Credit";
    public static string SFX_RESEARCH = "Research Cinematics";
    public static string SFX_SECTORCLEAR = "Sector Clear";
    public static string SFX_JEEVES_ENTRY = "Jeeves Entry";
    public static string SFX_JEEVES_ENTRY_2 = "Jeeves Entry 2";
    public static string SFX_PLAYER_SHIP_ENTRY = "Player Ship Entry";
    public static string SFX_FLEET_SHIP_ENTRY = "Fleet Ship Entry";
    public static string SFX_CINEMATIC_ENTRY = "Cinematic Entry";
    public static string SFX_CINEMATIC_EXIT = "Cinematic Exit";
    public static string SFX_BOSS_THRUSTERS = "Boss Thrusters";
    public static string SFX_QTE_TAP = "Comet Tap";
    public static string SFX_QTE_SPAWN = "QTE Spawn";
    public static string SFX_ABILITY_LAZER = "Ability_Lazer";
    public static string SFX_ABILITY_SALVO = "Ability_Salvo";
    public static string SFX_ABILITY_OVERDRIVE = "Ability_OverDrive";
    public static string SFX_ABILITY_DISRUPTOR = "Ability_Disruptor";
    public static string SFX_ABILITY_NOVA_1 = "Ability_Nova_1";
    public static string SFX_ABILITY_NOVA_2 = "Ability_Nova_2";
    public static string SFX_ABILITY_NOVA_3 = "Ability_Nova_3";
    public static string SFX_ABILITY_NOVA_EXPLOSION = "Ability_Nova_Explosion";
    public static string SFX_ABILITY_BOSS_EMP = "Ability Boss EMP";
    public static string SFX_PAYLOAD_AUTOTAPPER = "Payload_AutoTapper";
    public static string SFX_PAYLOAD_GOLD = "Payload_GoldShipment";
    public static string SFX_PAYLOAD_SKULL = "Payload_Skull";
    public static string SFX_PAYLOAD_BEAM = "Payload_Beam";
    public static string SFX_PAYLOAD_RESET = "Payload_Reset";

    public static string UI_BUTTON = "Button_Default";
    public static string UI_BUTTON_UNLOCK = "Button_Unlock";
    public static string UI_BUTTON_UPGRADE = "Button_Upgrade";
    public static string UI_BUTTON_FAIL = "Button_Fail";
    public static string UI_UPGRADE = "Transformation";
    public static string UI_SETTINGS_OPEN = "Open Settings";
    public static string UI_SETTINGS_CLOSE = "Close Settings";
    public static string UI_MENU_OPEN = "Open Menu";
    public static string UI_MENU_CLOSE = "Close Menu";
    public static string UI_HELP_OPEN = "Open Help";
    public static string UI_HELP_CLOSE = "Close Help";
    public static string UI_STATS_OPEN = "Open Stats";
    public static string UI_STATS_CLOSE = "Close Stats";
    public static string UI_ACH_OPEN = "Open Ach";
    public static string UI_ACH_CLOSE = "Close Ach";
    public static string UI_DOCK_OPEN = "Open Dock";
    public static string UI_DOCK_CLOSE = "Close Dock";
    public static string UI_TAB_SHIP = "Ship Tab";
    public static string UI_TAB_FLEET = "Fleet Tab";
    public static string UI_TAB_TECH = "Tech Tab";
    public static string UI_TAB_SHOP = "Shop Tab";
    public static string UI_TECH_OPEN = "Open Tech";
    public static string UI_TECH_CLOSE = "Close Tech";
    public static string UI_FLEET_OPEN = "Open Fleet";
    public static string UI_FLEET_CLOSE = "Close Fleet";
    public static string UI_MODULES_OPEN = "Open Modules";
    public static string UI_MODULES_CLOSE = "Close Modules";
    public static string UI_VOUCHER_OPEN = "Open Voucher";
    public static string UI_VOUCHER_CLOSE = "Close Voucher";
    public static string UI_RESEARCH_UNLOCKED = "Research Unlocked";
    public static string UI_RESEARCH_LVL_UP = "Research Level Up";
    public static string UI_SET_COMPLETE = "Set Complete";
    public static string UI_ABILITY_LVL_UP = "Ability Level Up";
    public static string UI_IDLEGOLD_COLLECT = "Idle Gold Collect";
    public static string UI_GOLDBOOST_CLOSE = "Close GoldBoost";
    public static string UI_GOLDBOOST_ACTIVATE = "Activate GoldBoost";
    public static string UI_INCOMING = "Incoming_Transmission";
    public static string UI_DIALOGUE = "DialogueEntry";

    public static string COMIC_1 = "Comic_1";
    public static string COMIC_2 = "Comic_2";
    public static string COMIC_3 = "Comic_3";
    public static string COMIC_4 = "Comic_4";
    public static string COMIC_5 = "Comic_5";
    public static string COMIC_6 = "Comic_6";
    public static string COMIC_7 = "Comic_7";
    public static string COMIC_TAP = "Comic_Tap";

    public static string SFX_EVENT_LAUGH = "Event_Enemy_Laugh";
    public static string SFX_EVENT_LIGHTNING = "Event_Enemy_LIghtning";

    public static string SFX_RETREAT_SUCCESS = "Retreat Successful";
    public static string SFX_RETREAT_FAILED = "Retreat Unsuccessful";
    public static string SFX_SHIELD_CRITICAL = "Shield Critical";
    public static string SFX_SHIELD_DOWN = "Shields Down";
    public static string SFX_GALAXY_UNLOCK = "Galaxy Unlock";
}
