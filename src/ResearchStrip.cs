/*
 * Drives the research tab. It locks or unlocks the tab depending on whether the current galaxy
 * level has reached the research configuration's minimum. It checks again whenever
 * EnemyShipManager reports a galaxy unlock or UpdateValues supplies new level texts. Init must run
 * once to apply the first state and subscribe. Opening the research window clears the notification
 * badge and raises the static OnResearchClickedEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Facebook.Unity;

public class ResearchStrip : MonoBehaviour
{
    [SerializeField] Image bg;
    public Button researchBtn;
    public Button researchIconBtn;
    [SerializeField] TextMeshProUGUI requiredLvlTxt;
    [SerializeField] TextMeshProUGUI researchlvlTxt;
    [SerializeField] TextMeshProUGUI researchTitileTxt;
    [SerializeField] GameObject notif;
    bool notifShown = false;

    /// <summary>
    /// True while the notification badge is visible.
    /// </summary>
    public bool ResearchAvailable
    {
        get
        {
            return notif.activeSelf;
        }
    }

    public delegate void OnResearchClicked();
    public static OnResearchClicked OnResearchClickedEvent;

    void Awake()
    {
    }

    public void Init()
    {
        GalaxyUnlocked();
        EnemyShipManager.Instance.OnGalaxyUnlockedEvent += GalaxyUnlocked;
    }

    void GalaxyUnlocked()
    {
        if (EnemyShipManager.Instance.LevelData.GalaxyLevel >= ResearchHandler.Instance.Config.MinimumResearchGalaxyLevel)
        {
            bg.sprite = UIManager.Instance.bottomPanel.activeTab;
            researchBtn.interactable = true;
            researchIconBtn.interactable = true;
            requiredLvlTxt.gameObject.SetActive(false);
            // The title sits at y=1 while the required-level text is hidden and at y=28 while it
            // is shown, so the two do not overlap.
            researchTitileTxt.rectTransform.anchoredPosition = new Vector2(0, 1);

            // The badge appears at most once per strip instance, only before the first research
            // and only while the scripted research quest is unfinished; notifShown keeps later
            // unlock checks from showing it again after it was dismissed.
            if (ResearchHandler.Instance.ResearchLevel == 0 && !(QuestManager.Instance.isScriptedQuestComplete(ScriptedQuestType.PerformResearch)) && !notifShown)
            {
                notif.SetActive(true);
                notifShown = true;
            }
        }
        else
        {
            bg.sprite = UIManager.Instance.bottomPanel.disabledTab;
            researchBtn.interactable = false;
            researchIconBtn.interactable = false;
            requiredLvlTxt.gameObject.SetActive(true);
            researchTitileTxt.rectTransform.anchoredPosition = new Vector2(0, 28);
        }
    }

    public void ShowResearchWindow()
    {
        TechnologyHandler.Instance.techWindow.researchWindow.Show();
        notif.SetActive(false);

        if (OnResearchClickedEvent != null)
            OnResearchClickedEvent();
    }

    public void UpdateValues(int currentLevel, int requiredLevel)
    {
        requiredLvlTxt.text = Language.Get("RESEARCH_UNLOCK") + " " + requiredLevel;
        researchlvlTxt.text = Language.Get("INFO_LVL") + currentLevel;
        GalaxyUnlocked();
    }
}
