// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): logs the events and settings it is given (Debug.Log) and keeps them in a list.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined,
        Source,
        Sink,
    }

    public enum GAGender
    {
        Undefined,
        male,
        female,
    }

    public static class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static Setup.Settings SettingsGA { get; } = new Setup.Settings();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.Reset += Events.Clear;
        }

        /// <summary>
        /// Events are only written to the Unity log and kept in Events; the GameAnalytics SDK
        /// queues them and sends them to its servers.
        /// </summary>
        internal static void Record(FormattableString line)
        {
            string text = FormattableString.Invariant(line);
            Events.Add(text);
            Debug.Log("GameAnalytics: " + text);
        }

        public static void NewDesignEvent(string eventName)
        {
            Record($"Design {eventName}");
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Record($"Design {eventName} {eventValue}");
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record($"Resource {flowType} {currency} {amount} {itemType} {itemId}");
        }

        public static void SetGender(GAGender gender)
        {
            Record($"Gender {gender}");
        }

        public static void SetBirthYear(int birthYear)
        {
            Record($"BirthYear {birthYear}");
        }

        public static void SetBuildNumberAllPlatforms(string build)
        {
            Record($"Build {build}");
        }

        public static void SetCustomId(string customId)
        {
            Record($"CustomId {customId}");
        }

        public static void SetFacebookId(string facebookId)
        {
            Record($"FacebookId {facebookId}");
        }
    }
}

namespace GameAnalyticsSDK.Setup
{
    public class Settings
    {
        public void UpdateGameKey(int index, string gameKey)
        {
            GameAnalytics.Record($"GameKey {index} {gameKey}");
        }

        public void UpdateSecretKey(int index, string secretKey)
        {
            GameAnalytics.Record($"SecretKey {index} set");
        }
    }
}
