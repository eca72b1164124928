/*
 * A language choice button: Init stores a language code and shows its localized name, and
 * SetLanguage passes that code to the assigned change callback when one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LanguageBtn : MonoBehaviour
{

    public TextMeshProUGUI languageNameTxt;
    public Image btn;
    public string langCode;

    public LanguagePanel.OnLanguageChange OnLanguageChangeEvent;

    public void Init(string lang)
    {
        langCode = lang;
        languageNameTxt.text = Language.Get(lang);
    }

    public void SetButtonTexture(Sprite newTex)
    {
        btn.sprite = newTex;
    }

    public void SetLanguage()
    {
        if (OnLanguageChangeEvent != null) OnLanguageChangeEvent(langCode);
    }
}
