/*
 * Holds the working GameData and moves it between local obscured prefs and a PlayFab cloud script.
 * LoadOnlineSaveData fills OnlineData, and Init then reads the local copy, lets ResolveData pick
 * one, and captures the loaded version. SaveData stamps store, id, time and version, writes
 * locally and may queue a delayed cloud upload, and an auto-save coroutine repeats this on a
 * timer. DeleteData writes a fresh default everywhere, stops further saving and quits after the
 * upload answers.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SaveManager : Singleton<SaveManager>
{
    /// <summary>
    /// When this is true, SaveData returns at once; DeleteData sets it.
    /// </summary>
    public bool StopSaving;
    public bool autoSave = false;
    public float AutoSaveDuration;
    public bool ClearDataOnStart;
    private bool QuitGameAfterSave;

    [Sirenix.OdinInspector.ReadOnly]
    public bool HasGameLoaded = false;
    [Sirenix.OdinInspector.ReadOnly]
    public GameData WorkingGameData;
    [Sirenix.OdinInspector.ReadOnly]
    public bool IsCloudSaveEnabled;

    private const string localSaveKey = "Cookie";
    private const string SaveVersion = "1.0";
    private string PreviousSaveVersion;
    /// <summary>
    /// Compares the version captured at Init, before any save stamps a new one; a fresh GameData
    /// has no version, so this is false.
    /// </summary>
    public bool IsLatestSaveVersion { get { return PreviousSaveVersion == SaveVersion; } }

    private GameData OnlineData;
    private GameData OfflineData;
    public bool ReceivedOnlineSaveData => OnlineData != null;

    private Coroutine OnlineSave;

    #region Loading

    public void Init()
    {
        WorkingGameData = new GameData();
        LoadDataLocally();
        // OnlineData takes part only if LoadOnlineSaveData ran before Init; otherwise it is null,
        // and the local copy or a new default is used.
        ResolveData();
        CaptureSaveVersion();

        HasGameLoaded = true;
    }

    public void ResolveData()
    {
        if (OfflineData == null)
        {
            if (OnlineData == null)
            {
                WorkingGameData = new GameData();
            }
            else
            {
                WorkingGameData = OnlineData;
            }
        }
        else
        {
            if (OnlineData == null)
            {
                WorkingGameData = OfflineData;
            }
            else if (OnlineData.ForceOnlineSave)
            {
                WorkingGameData = OnlineData;
                // The flag is cleared on the chosen copy, so the next stored save no longer forces
                // the cloud copy.
                WorkingGameData.ForceOnlineSave = false;
            }
            else
            {
                // A positive comparison picks the cloud copy, a negative one picks the local copy,
                // and equal versions fall through to SaveCompare.
                int vers = HNExtensions.CompareVersion(OfflineData.version, OnlineData.version);
                if (vers > 0)
                {
                    WorkingGameData = OnlineData;
                }
                else if (vers < 0)
                {
                    WorkingGameData = OfflineData;
                }
                else
                {
                    SaveCompare();
                }
            }
        }
    }

    private void CaptureSaveVersion()
    {
        PreviousSaveVersion = WorkingGameData.version;
    }

    //Compare the main save details to take the higher
    private void SaveCompare()
    {
        // Tiebreak order is research level, then enemy level, then LastSaveTime; with research
        // equal at 5 and enemy level 12 locally against 10 in the cloud, the local copy is kept.
        int offlineRes = OfflineData.Research.lvl;
        int onlineRes = OnlineData.Research.lvl;

        if (offlineRes > onlineRes)
        {
            WorkingGameData = OfflineData;
        }
        else if (offlineRes < onlineRes)
        {
            WorkingGameData = OnlineData;
        }
        else
        {
            int offlineEn = OfflineData.Enemy.lvl;
            int onlineEn = OnlineData.Enemy.lvl;
            if (offlineEn > onlineEn)
            {
                WorkingGameData = OfflineData;
            }
            else if (onlineEn > offlineEn)
            {
                WorkingGameData = OnlineData;
            }
            else
            {
                // A string that fails to parse in the current culture counts as DateTime.MinValue,
                // the older save.
                DateTime offlineTime;
                DateTime onlineTime;
                DateTime.TryParse(OfflineData.GameSave.LastSaveTime, out offlineTime);
                DateTime.TryParse(OnlineData.GameSave.LastSaveTime, out onlineTime);

                // Only a strictly later local time wins; equal times keep the cloud copy.
                if(offlineTime.CompareTo(onlineTime) > 0)
                {
                    WorkingGameData = OfflineData;
                }
                else
                {
                    WorkingGameData = OnlineData;
                }
            }
        }
    }

    #endregion

    #region Saving

    public void SaveData(bool onlineSave = false)
    {
        if (StopSaving)
            return;

        GameManager.Instance.Save();

        WorkingGameData.GameSave.TrgtStore = TargetStore.GooglePlay;

        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            WorkingGameData.PlayFabID = LoginHandler.Instance.PlayFabID;
        }

        // Server time in the sortable "s" form is the value SaveCompare later parses to break
        // ties.
        WorkingGameData.GameSave.LastSaveTime = TimeManager.Instance.ServerTime.ToString("s");
        WorkingGameData.version = SaveVersion;

        // Every save that passes the StopSaving guard writes the local copy, while the cloud
        // upload needs all three conditions below.
        SaveDataLocally();

        //Make sure not to overwrite with wrong versions
        if (IsCloudSaveEnabled && onlineSave && !SimulationManager.Instance.IsSimulated)
            SaveDataOnline();
    }

    public void StartAutoSave()
    {
        StartCoroutine(AutoSave());
    }

    private IEnumerator AutoSave()
    {
        // AutoSaveDuration is read once when the loop starts, so later changes to it take effect
        // only in a new coroutine.
        var wait = new WaitForSeconds(AutoSaveDuration);

        while(true)
        {

            // While autoSave is off, the loop checks every frame without saving.
            while (!autoSave)
            {
                yield return null;
            }

            yield return wait;

            // A paused game skips that save and begins a new full wait.
            if (GameManager.Instance.IsPaused)
            {
                continue;
            }

            SaveData(true);
        }
    }

    #endregion

    #region Local

    private void SaveDataLocally()
    {
        ObscuredPrefs.SetString(localSaveKey, JsonUtility.ToJson(WorkingGameData));
    }

    private void SaveDataOnline(bool isImmediate = false)
    {
        if (OnlineSave != null)
        {
            // Cancelling the pending coroutine merges bursts: calls at 0 s and 1.5 s produce a
            // single upload at about 3.5 s.
            StopCoroutine(OnlineSave);
        }

        OnlineSave = StartCoroutine(OnlineSaveCoroutine(isImmediate));
    }

    private IEnumerator OnlineSaveCoroutine(bool isImmediate)
    {
        var wait = new WaitForSeconds(2);

        if(!isImmediate)
        {
            yield return wait;
        }

        string saveData = string.Empty;

        while (saveData == string.Empty)
        {
            // The data is serialized at send time, so the upload carries the state after the delay
            // rather than at the call; an empty result retries every 2 s.
            saveData = JsonUtility.ToJson(WorkingGameData);

            if (saveData == string.Empty)
            {
                Debug.Log("Save data is empty. Waiting...");
                yield return wait;
            }
        }

        var req = new ExecuteCloudScriptRequest
        {
            FunctionName = "SaveData", // Arbitrary function name (must exist in your uploaded cloud.js file)
            FunctionParameter = new Dictionary<string, string>{ { "SaveData", saveData} },
            GeneratePlayStreamEvent = true, // Optional - Shows this event in PlayStream
        };

        PlayFabClientAPI.ExecuteCloudScript(req, OnSaveDataSuccess, OnSaveDataFailed, null);
    }

    private void OnSaveDataSuccess(ExecuteCloudScriptResult result)
    {
        if (QuitGameAfterSave)
        {
            Application.Quit();
        }
    }

    private void OnSaveDataFailed(PlayFabError error)
    {
        Debug.LogError("Error while saving online data : " + error.Error);

        if (QuitGameAfterSave)
        {
            Application.Quit();
        }
    }

    private void LoadDataLocally()
    {
        // With ClearDataOnStart, this fresh default stays as the local copy, so it is non-null and
        // takes part in ResolveData.
        OfflineData = new GameData();

        if (ClearDataOnStart)
        {
            return;
        }

        // When no stored key exists, OfflineData is left null, which ResolveData treats as having
        // no local save.
        if (ObscuredPrefs.HasKey(localSaveKey))
        {
            OfflineData = JsonUtility.FromJson<GameData>(ObscuredPrefs.GetString(localSaveKey, JsonUtility.ToJson(OfflineData)));
        }
        else
            OfflineData = null;
    }

    #endregion

    #region Online

    /// <summary>
    /// Received as string because I'm converting the object to string locally, and loading json on it.
    /// If playfab changed to handle objects with no need for conversion, change this method.
    /// </summary>
    /// <param name="saveData"></param>
    public void LoadOnlineSaveData(string saveData)
    {
        if (ClearDataOnStart)
        {
            // ClearDataOnStart replaces any cloud data with a default save.
            OnlineData = new GameData();
            return;
        }

        try
        {
            if (!string.IsNullOrEmpty(saveData))
            {
                OnlineData = JsonUtility.FromJson<GameData>(saveData);
            }
            else
                Debug.Log("Player data doesnt have valid save data");
        }
        catch (Exception e)
        {
            Debug.LogError("Exception while loading from user data. Exception : " + e.Message);
        }
        finally
        {
            // Whether the string was empty or parsing threw, OnlineData is non-null once this
            // returns, with a default save as the fallback.
            if (OnlineData == null)
            {
                Debug.LogError("No Online Data or corrupted online Data ");
                OnlineData = new GameData();
            }
        }
    }

    #endregion

    #region Delete

    public void DeleteData()
    {
        // The local key is removed and then rewritten with the fresh default, and that default is
        // uploaded without the delay or the cloud-enabled check.
        WorkingGameData = new GameData();
        DeleteLocal();
        SaveDataLocally();
        SaveDataOnline(true);

        // StopSaving blocks later saves, and QuitGameAfterSave makes either upload callback close
        // the app.
        StopSaving = true;
        QuitGameAfterSave = true;
    }

    public void DeleteLocal()
    {
        ObscuredPrefs.DeleteKey(localSaveKey);

        //UNITY SAVE CHECKER
        ObscuredPrefs.SetInt("Quality", 0);
        ObscuredPrefs.Save();

        Debug.Log("Local data cleared");
    }

    public void ResetOnlineData()
    {
        // A default cloud copy counts as present in ResolveData, unlike a null one.
        OnlineData = new GameData();
    }

    #endregion
}
