/*
 * Language picker window. Init must run before Show: it creates one button per language and
 * subscribes each to SetLanguage. Show clears any pending choice and highlights the active
 * language. A button press stores its code and moves the highlight. SwitchLanguage applies the
 * stored code only if one was picked, then hides the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguagePanel : UIWindow
{
   public delegate void OnLanguageChange(string langCode);

   [SerializeField]
   private RectTransform btnParent;

   [SerializeField]
   private GameObject languageBtnPrefab;

   [SerializeField]
   private Sprite unSelectedImg;

   [SerializeField]
   private Sprite selectedImg;

   private List<LanguageBtn> buttons;

   /// <summary>
   /// The pending choice; empty means nothing has been picked since the last Show.
   /// </summary>
   private string langCode;

   private bool initDone = false;

   public string GetSelectedLangugage
   {
      get { return langCode; }
   }

   public void Init()
   {
      buttons = new List<LanguageBtn>();
      string[] languages = Language.GetLanguages();
      for (int i = 0; i < languages.Length; i++)
      {
         RectTransform btn = Instantiate(languageBtnPrefab, Vector3.zero, Quaternion.identity).GetComponent<RectTransform>();
         LanguageBtn langBtn = btn.GetComponent<LanguageBtn>();
         btn.SetParent(btnParent);
         btn.localScale = Vector3.one;
         langBtn.Init(languages[i]);
         langBtn.OnLanguageChangeEvent += SetLanguage;
         buttons.Add(langBtn);
      }
      initDone = true;
   }

   public override void Show()
   {

      langCode = string.Empty;
      for (int i = 0; i < buttons.Count; i++)
      {
         // Compares the string form of the current language with each button's code.
         buttons[i].SetButtonTexture(Language.CurrentLanguage().ToString() == buttons[i].langCode ? selectedImg : unSelectedImg);
      }
      base.Show();
   }

   public override void Hide()
   {
      base.Hide();
   }

   private void SetLanguage(string langCode)
   {
      this.langCode = langCode;
      for (int i = 0; i < buttons.Count; i++)
      {
         buttons[i].SetButtonTexture(langCode == buttons[i].langCode ? selectedImg : unSelectedImg);
      }
   }

   public void SwitchLanguage()
   {
      // Confirming without a pick leaves the language unchanged and just closes the window.
      if (langCode != string.Empty)
      {
         Language.SwitchLanguage(langCode);
      }
      Hide();
   }

   private void UpdateButonStates()
   {

   }
}
