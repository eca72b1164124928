/*
 * Asset listing languages, each with a code defaulting to EN, a bundle name, and font and material
 * names.
 */
using UnityEngine;
using System.Collections.Generic;


public class LanguageConfig : ScriptableObject
{
    public List<LanguageData> languages;
}


[System.Serializable]
public class LanguageData
{
    public LanguageCode languageID = LanguageCode.EN;
    public string bundle;
    public string[] fonts;
    public string[] materials;
}
