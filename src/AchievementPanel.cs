/*
 * Runs the achievement window. Awake ties the crystal label to crystal balance changes, so it
 * updates even while the window is closed. On the first Show, the strips under the scroll content
 * are found and cached. Each Show then refreshes every strip and the crystal label, and shows the
 * social button only when the user is logged in to native social. After that it opens the window,
 * plays a sound and logs an analytics event. ShowAchievements opens the Play Games achievement UI
 * only for an authenticated local user.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementPanel : UIWindow
{
   #region Veriables

   [SerializeField]
   private TextMeshProUGUI crystalTxt;

   [SerializeField]
   private ScrollRect scroller;

   [SerializeField]
   private Button socialBtn;

   [SerializeField]
   private Image socialConnectImg;

   [SerializeField]
   private Sprite gpgBtn;

   [SerializeField]
   private Sprite iosBtn;

   private AchievementStrip[] strips;

   #endregion

   #region Getter/Setter

   /// <summary>
   /// Reads the crystal label's world position afresh on each access, so it follows the label if
   /// the layout moves it.
   /// </summary>
   public Vector3 crystaTargetPosiion
   {
      get { return crystalTxt.transform.position; }
   }

   #endregion

   #region MonoBehaviour Callbacks

   protected override void Awake()
   {
      base.Awake();
      CurrencyManager.Instance.Crystals.OnCurrencyChangedEvent += UpdateCrystalTxt;
      socialConnectImg.sprite = gpgBtn;
   }

   #endregion

   #region Public

   public override void Show()
   {
      // The strip array is built once; later shows reuse it, so strips added to the content
      // afterwards are not refreshed.
      if (strips == null)
      {
         PopulateStripReferences();
      }
      for (int i = 0; i < strips.Length; i++)
      {
         strips[i].UpdateValues();
      }
      UpdateCrystalTxt();
      // Checked on every Show, so the button follows the current login state.
      socialBtn.gameObject.SetActive(LoginHandler.Instance.isLoggedInToNativeSocial);
      base.Show();
      AudioManager.Instance.PlaySFX(AudioConstants.UI_ACH_OPEN);
      AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:Achievements_Window");
   }

   public override void Hide()
   {
      base.Hide();
      AudioManager.Instance.PlaySFX(AudioConstants.UI_ACH_CLOSE);
   }

   public override void OnOpenComplete()
   {
      base.OnOpenComplete();
   }

   protected override void TweenUpdate()
   {
      // A normalized value of 1 is the top, so the list opens scrolled to its start.
      scroller.verticalNormalizedPosition = 1;
   }

   #endregion

   #region Private

   private void PopulateStripReferences()
   {
      // Show runs this before the window is active, so the hidden strips are included.
      strips = scroller.content.GetComponentsInChildren<AchievementStrip>(true);
   }

   private void UpdateCrystalTxt()
   {
      // The <sprite=0> tag puts the first sprite of the TextMeshPro sprite asset before the
      // formatted amount.
      crystalTxt.text = "<sprite=0>" + CurrencyManager.Instance.Crystals.Visual.DoubleToFormattedString();
   }

   #endregion

   #region Coroutines
   #endregion

   #region Editor Callbacks

   public void ShowAchievements()
   {
      // When the user is not authenticated, the press does nothing.
      if (Social.localUser.authenticated)
      {
         PlayGamesPlatform.Instance.ShowAchievementsUI();
      }
   }

   #endregion
}
