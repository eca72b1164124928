// Stand-in for the localisation asset's Language API: terms per language from data/Localization.json, the key itself where there is none.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public enum LanguageCode { EN, DE, FR, ES, IT, PT, RU, JA, KO, ZH, TR, NL, PL, SV, AR, ID, TH, VI }

public static class Language
{
    private const string PrefKey = "Language";
    private static Dictionary<string, Dictionary<string, string>> terms;
    private static string current;

    public static event Action LanguageChangeEvent;

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Register()
    {
        EngineHooks.Reset += () =>
        {
            terms = null;
            current = null;
            LanguageChangeEvent = null;
        };
    }

    // Loads the terms ({"EN": {"key": "term"}}) and the language chosen in an earlier run, once.
    private static void Load()
    {
        if (terms != null)
        {
            return;
        }
        string text = SceneStandIn.ReadData("Localization");
        terms = text != null
            ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(text)
            : new Dictionary<string, Dictionary<string, string>>();
        current = PlayerPrefs.GetString(PrefKey, LanguageCode.EN.ToString());
    }

    public static string Get(string key)
    {
        Load();
        return key != null && terms.TryGetValue(current, out var table) && table.TryGetValue(key, out string term) ? term : key;
    }

    public static string[] GetLanguages()
    {
        Load();
        return terms.Count > 0 ? terms.Keys.ToArray() : new[] { current };
    }

    public static LanguageCode CurrentLanguage()
    {
        Load();
        return Enum.TryParse(current, true, out LanguageCode code) ? code : LanguageCode.EN;
    }

    public static void SwitchLanguage(string code)
    {
        Load();
        current = code;
        PlayerPrefs.SetString(PrefKey, code);
        LanguageChangeEvent?.Invoke();
    }
}
