/*
 * Root save object that SaveManager serializes as a whole to JSON, both locally and for the cloud
 * upload. The constructor builds a complete default save: each section object is created, and the
 * fleet, ability, achievement and shop lists are pre-filled with default entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameData
{
    /// <summary>
    /// Left unset here; SaveManager stamps it on each save and compares it between the local and
    /// cloud copies.
    /// </summary>
    public string version;
    public string PlayFabID;
    public GameSaveData GameSave;
    public ResearchSaveData Research;
    public EnemyShipSaveData Enemy;
    public PlayerShipSaveData Player;
    public List<FleetShipSaveData> Fleet;
    public List<AbilitySaveData> Ability;
    public List<AchievementSaveData> Achievement;
    public AchievementSaveData RepeatedAch;
    public List<TechnologySaveData> Tech;
    public QuestsSaveData Quest;
    public GameSettingsSaveData Settings;
    public DailyLoginData Login;

    public OverallExpeditionSaveData Expedetions;
    public List<ShopSaveData> Shop;
    public int[] GalaxyDialogues;
    
    /// <summary>
    /// When this is true on the cloud copy, SaveManager takes that copy over the local one and
    /// clears the flag.
    /// </summary>
    public bool ForceOnlineSave;

    public GameData()
    {
        PlayFabID = string.Empty;
        GameSave = new GameSaveData();
        Research = new ResearchSaveData();
        Enemy = new EnemyShipSaveData();
        Player = new PlayerShipSaveData();

        Fleet = new List<FleetShipSaveData>();
        // Thirty fleet ship slots, each starting at level -1.
        for (int i = 0; i < 30; i++)
        {
            Fleet.Add(new FleetShipSaveData());
        }

        Ability = new List<AbilitySaveData>();
        for (int i = 0; i < 6; i++)
        {
            Ability.Add(new AbilitySaveData());
        }

        // The repeated achievement uses type 16, while the list below holds types 0 through 14.
        RepeatedAch = new AchievementSaveData(16);
        Achievement = new List<AchievementSaveData>();
        for (int i = 0; i < 15; i++)
        {
            Achievement.Add(new AchievementSaveData(i));
        }

        Tech = new List<TechnologySaveData>();

        GalaxyDialogues = new int[4];
        Shop = new List<ShopSaveData>();

        for (int i = 0; i < 3; i++)
        {
            Shop.Add(new ShopSaveData());
        }

        Quest = new QuestsSaveData();
        Settings = new GameSettingsSaveData();

        Login = new DailyLoginData();

        Expedetions = new OverallExpeditionSaveData();
        ForceOnlineSave = false;
    }
}
