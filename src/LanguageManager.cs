using TMPro;
using UnityEngine;

/// <summary>
/// Holds the language setup and the fonts that shop prices use, and screens player names.
/// </summary>
public class LanguageManager : Singleton<LanguageManager>
{
    public LanguageConfig Config;
    public TMP_FontAsset defaultFont;
    public TMP_FontAsset currencyFont;

    /// <summary>
    /// Words a display name may not contain, in lower case.
    /// </summary>
    [SerializeField] private string[] unacceptableWords;

    /// <summary>
    /// False when the name contains any listed word, whatever its case.
    /// </summary>
    public bool IsWordAcceptable(string word)
    {
        string lower = word.ToLowerInvariant();
        for (int i = 0; i < unacceptableWords.Length; i++)
        {
            if (unacceptableWords[i].Length > 0 && lower.Contains(unacceptableWords[i]))
                return false;
        }
        return true;
    }
}
