/*
 * Reports detected cheats to a PlayFab cloud script and, once a report succeeds, pauses the game
 * and shows the banned popup. Each detection method logs and passes its cheat type name to
 * SendCheatReport, which sends it as the CheatType parameter.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab;
using PlayFab.AuthenticationModels;
using PlayFab.ClientModels;

#pragma warning disable 0618
using UnityEngine;

#pragma warning restore 0618

public class AntiCheatHandler : Singleton<AntiCheatHandler>
{
    public bool TriggerInjection;
    public bool TriggerSpeedHack;
    public bool TriggerObscuredCheat;

    /// <summary>
    /// Each flag, set from the Inspector, fires its detection once and is cleared first, so it does
    /// not repeat every frame.
    /// </summary>
    private void Update()
    {
        if (TriggerInjection)
        {
            TriggerInjection = false;
            InjectionCheatDetected();
        }
        if (TriggerSpeedHack)
        {
            TriggerSpeedHack = false;
            SpeedHackDetected();
        }
        if (TriggerObscuredCheat)
        {
            TriggerObscuredCheat = false;
            ObscuredCheatDetected();
        }
    }

    public void InjectionCheatDetected()
    {
        Debug.Log("Injection Cheat detected");
        SendCheatReport("InjectionCheat");
    }

    public void SpeedHackDetected()
    {
        Debug.Log("Speed hack detected");
        SendCheatReport("SpeedCheat");
    }

    public void ObscuredCheatDetected()
    {
        Debug.Log("Obscured Cheat detected");
        SendCheatReport("ObscuredCheat");
    }

    private void SendCheatReport(string cheatType)
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
        request.FunctionName = "CheatDetected";
        var requestParam = new System.Collections.Generic.Dictionary<string, string>();
        requestParam.Add("CheatType", cheatType);
        request.FunctionParameter = requestParam;
        request.GeneratePlayStreamEvent = true;
        // No error callback is given, so a failed report neither pauses the game nor shows the
        // popup.
        PlayFabClientAPI.ExecuteCloudScript(request, CheatReportSuccess, null);
    }

    private void CheatReportSuccess(PlayFab.ClientModels.ExecuteCloudScriptResult result)
    {
        Debug.Log(result.FunctionResult);
        // The handler passes itself to RequestPause as the requester.
        Singleton<GameManager>.Instance.RequestPause(this);
        Singleton<PopUpManager>.Instance.ShowBanned();
    }
}
