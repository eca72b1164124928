/*
 * Signs the player in to PlayFab at startup and lets them link a social account to the current
 * progress later. Init sets up Google Play Games, starts Facebook initialization and a login
 * timer. When Facebook is ready, the local social user may be authenticated, and SelectLoginMethod
 * then picks a Google Play login if a server auth code is available, a Facebook login if a
 * Facebook session exists, or a device-ID login. Every login requests the same combined player
 * info and ends in OnPlayfabLoginResult, which fills other singletons and starts the game, or in
 * OnLoginError, which starts the game offline. The in-game linking methods attach Facebook or
 * Google to the signed-in account, show a conflict popup when that social account belongs to
 * another account, and unlink the device ID on success; fromInGameLogin, FBEmail, gpgAuth and
 * tempPotrait carry state between these asynchronous callbacks.
 */
using PlayFab.ClientModels;
using PlayFab;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using Sirenix.OdinInspector;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;

/// <summary>
/// This Component manages Account information about the user.
/// When he logs in this component tries the platform's social network, then Facebook, then a device ID, and logs in to PlayFab.
/// The user can choose to link a social account to his current progress.
/// </summary>
public class LoginHandler : Singleton<LoginHandler>
{


    /// <summary>
    /// This and the link fields below are filled from title data in OnPlayfabLoginResult during the
    /// startup login, and keep their previous value when the key is absent.
    /// </summary>
    [ReadOnly]
    public ObscuredString FollowLink;
    [ReadOnly]
    public ObscuredString GooglePlayLink;
    [ReadOnly]
    public ObscuredString PlayPhoneLink;
    [ReadOnly]
    public ObscuredString AmazonLink;
    [ReadOnly]
    public ObscuredString IOSLink;
    /// <summary>
    /// Filled from the "support_mail" title data key.
    /// </summary>
    [ReadOnly]
    public ObscuredString supportID;
    /// <summary>
    /// When set, a login started from the in-game conflict flow signs out of the other platform:
    /// FacebookLogin signs out of Play Games, while GooglePlayLogin and GamecenterLogin log out of
    /// Facebook.
    /// </summary>
    [SerializeField]
    bool oneLoginAtATime;
    /// <summary>
    /// Sent as TitleId in each of the four login requests.
    /// </summary>
    public string TitleID;
    [ReadOnly]
    public string PlayerName = string.Empty;
    [ReadOnly]
    public string PlayerPotrait = string.Empty;
    /// <summary>
    /// Set on each successful login; GetDisplayName asks for this ID's profile and
    /// FacebookLinkSuccess uses it as the username when attaching the email.
    /// </summary>
    public ObscuredString PlayFabID;
    [ReadOnly]
    public ObscuredString VoucherPassword;
    /// <summary>
    /// Passed to CrystalSpawner.Explode the first time a Facebook link succeeds on this install.
    /// </summary>
    public int facebookLoginReward = 50;
    /// <summary>
    /// False during the startup login; either link-failure handler sets it to true, after which
    /// OnPlayfabLoginResult only saves data and the login methods may sign out of the other
    /// platform.
    /// </summary>
    bool fromInGameLogin;
    /// <summary>
    /// Filled by FBCallback; AttachEmailToPlayfab waits until it is non-empty.
    /// </summary>
    string FBEmail;
    /// <summary>
    /// Stored by GetDisplayName and read when the profile reply arrives; a second call before that
    /// reply replaces them.
    /// </summary>
    Action successCallback;
    Action failureCallback;
    /// <summary>
    /// Holds the requested avatar URL until PlayFab confirms or rejects it.
    /// </summary>
    string tempPotrait;
    /// <summary>
    /// Google Play server auth code, refreshed by GetAuth and cached in ObscuredPrefs under
    /// "gpgAuth".
    /// </summary>
    string gpgAuth = string.Empty;
    /// <summary>
    /// True if account is linked to PlayFab.
    /// </summary>
    public bool isLoggedInToPlayfab
    {
        get
        {
            return PlayFabClientAPI.IsClientLoggedIn();
        }
    }

    /// <summary>
    /// True if user is logged into facebook.
    /// </summary>
    public bool isLoggedInToFacebook
    {
        get
        {
            return FB.IsInitialized && FB.IsLoggedIn;
        }
    }

    /// <summary>
    /// True if user is logged into native Social platform.
    /// </summary>
    public bool isLoggedInToNativeSocial
    {
        get
        {
            // Asks the Play Games platform directly rather than Social.localUser.
            return PlayGamesPlatform.Instance.IsAuthenticated();
        }
    }

    /// <summary>
    /// Returns true if the user has a name.
    /// </summary>
    public bool HasName
    {
        get
        {
            return !string.IsNullOrEmpty(PlayerName);
        }
    }

    /// <summary>
    /// Play Games is activated before Facebook init starts, because OnInitComplete authenticates
    /// through Social.localUser, which goes through Play Games once Activate has run.
    /// </summary>
    public void Init()
    {
        InitGPG();
        FB.Init(OnInitComplete, OnHideUnity);
        Singleton<TimeManager>.Instance.StartLoginTimer();
    }

    void OnInitComplete()
    {
        Debug.Log("Facebook init complete: Init --> " + FB.IsInitialized + " Logged In --> " + FB.IsLoggedIn);
        FB.ActivateApp();

        // Authenticates when social login worked before or has never been marked failed. On a
        // first launch both flags read false, so the second test is true and authentication runs.
        // After a fallback has set socialFailed and socialConnect is false, authentication is
        // skipped and the fallback chain runs again.
        if (ObscuredPrefs.GetBool("socialConnect") || !ObscuredPrefs.GetBool("socialFailed"))
        {
            Social.localUser.Authenticate(AuthenticateSocial);
        }
        else
        {
            AuthenticateSocial(false);
        }
    }

    void AuthenticateSocial(bool success)
    {
        StartCoroutine(SelectLoginMethod(success));
    }

    IEnumerator SelectLoginMethod(bool socialLoginStatus)
    {
        Debug.Log("Social authentication result: " + socialLoginStatus);
        // The login choice and the auth code read in GetAuth happen only after this one-second
        // wait.
        yield return new WaitForSeconds(1f);

        if (socialLoginStatus)
        {
            // Social authentication alone is not enough: Google Play login needs a server auth
            // code, fresh or cached, and without one the code falls through to TryFBLogin.
            GetAuth();
            if(!string.IsNullOrEmpty(gpgAuth))
            {
                GooglePlayLogin();
                // Recording success here makes the next launch authenticate again, whatever
                // happened before.
                ObscuredPrefs.SetBool("socialConnect", true);
                ObscuredPrefs.SetBool("socialFailed", false);
                yield break;
            }
        }

        TryFBLogin();
    }

    void TryFBLogin()
    {
        // Reuses an existing Facebook session if there is one; otherwise uses the device-ID
        // account.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FacebookLogin();
        }
        else
        {
            DefaultLogin();
        }

        // Set on every fallback, even one that ends in a successful Facebook login, so the next
        // launch skips social authentication unless socialConnect is true.
        ObscuredPrefs.SetBool("socialFailed", true);
    }

    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Lost focus while initializing Facebook");
    }

    void InitGPG()
    {
        // Requests an ID token and a server auth code with forceRefresh false, plus the profile
        // scope; the auth code is what GooglePlayLogin and PlayfabLinkTOGPG send to PlayFab.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
           .AddOauthScope("profile")
           .RequestServerAuthCode(false)
           .RequestIdToken()
           .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    void GetAuth()
    {
        // A throwing call is ignored and gpgAuth keeps whatever value it already had.
        try
        {
            gpgAuth = PlayGamesPlatform.Instance.GetServerAuthCode();
        }
        catch (Exception) { }

        // An empty code falls back to the cached one when it exists; a non-empty code replaces the
        // cache, so the last good code is always the one stored.
        if(string.IsNullOrEmpty(gpgAuth))
        {
            if(ObscuredPrefs.HasKey("gpgAuth"))
            {
                gpgAuth = ObscuredPrefs.GetString("gpgAuth");
                return;
            }
        }
        else
        {
            ObscuredPrefs.SetString("gpgAuth", gpgAuth);
        }
    }

    private void DefaultLogin()
    {
        Debug.Log("Linking Playfab with CustomID");
        // The device identifier is the custom ID, and CreateAccount makes a new account on first
        // run; UnLinkCustomID removes this link after a social account is linked.
        var request = new LoginWithCustomIDRequest()
        {
            TitleId = TitleID,
            CreateAccount = true,
            CustomId = PlayFabSettings.DeviceUniqueIdentifier,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
            {
                GetPlayerStatistics = true,
                GetTitleData = true,
                GetPlayerProfile = true,
                GetUserAccountInfo = true,
                GetUserData = true,
                GetUserInventory = true,
                GetUserVirtualCurrency = true,
            },
        };
        PlayFabClientAPI.LoginWithCustomID(request, OnPlayfabLoginResult, OnLoginError);
    }

    public void FacebookLogin()
    {
        Debug.Log("Linking Playfab with Facebook");
        // Starts the Graph request first so FBEmail can be filled for AttachEmailToPlayfab; the
        // login itself needs a current Facebook access token.
        GetFBData();
        var request = new LoginWithFacebookRequest()
        {
            TitleId = TitleID,
            CreateAccount = true,
            AccessToken = AccessToken.CurrentAccessToken.TokenString,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
            {
                GetPlayerStatistics = true,
                GetTitleData = true,
                GetPlayerProfile = true,
                GetUserAccountInfo = true,
                GetUserData = true,
                GetUserInventory = true,
                GetUserVirtualCurrency = true,
            },
        };
        PlayFabClientAPI.LoginWithFacebook(request, OnPlayfabLoginResult, OnLoginError);

        // In the conflict flow, signing out of Play Games and setting these flags makes the next
        // launch skip social authentication and go straight to Facebook or the device ID.
        if (oneLoginAtATime && fromInGameLogin)
        {
            PlayGamesPlatform.Instance.SignOut();
            ObscuredPrefs.SetBool("socialConnect", false);
            ObscuredPrefs.SetBool("socialFailed", true);
        }
    }

    public void GooglePlayLogin()
    {
        Debug.Log("Linking Playfab with Google Play");
        // Sends gpgAuth as it stands, so GetAuth must have run first; both SelectLoginMethod and
        // PlayfabLinkTOGPG call it before this method is reached.
        var request = new LoginWithGoogleAccountRequest()
        {
            TitleId = TitleID,
            CreateAccount = true,
            ServerAuthCode = gpgAuth,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
            {
                GetPlayerStatistics = true,
                GetTitleData = true,
                GetPlayerProfile = true,
                GetUserAccountInfo = true,
                GetUserData = true,
                GetUserInventory = true,
                GetUserVirtualCurrency = true,
            },
        };
        PlayFabClientAPI.LoginWithGoogleAccount(request, OnPlayfabLoginResult, OnLoginError);

        if (oneLoginAtATime && fromInGameLogin && FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }

    public void GamecenterLogin()
    {
        Debug.Log("Linking Playfab with Gamecenter");
        // Uses the local social user's id as the Game Center player ID.
        var request = new LoginWithGameCenterRequest()
        {
            TitleId = TitleID,
            CreateAccount = true,
            PlayerId = Social.localUser.id,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
            {
                GetPlayerStatistics = true,
                GetTitleData = true,
                GetPlayerProfile = true,
                GetUserAccountInfo = true,
                GetUserData = true,
                GetUserInventory = true,
                GetUserVirtualCurrency = true,
            },
        };
        PlayFabClientAPI.LoginWithGameCenter(request, OnPlayfabLoginResult, OnLoginError);


        if (oneLoginAtATime && fromInGameLogin && FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }


    void OnPlayfabLoginResult(LoginResult result)
    {
        PlayFabID = result.PlayFabId;
        // A missing or empty display name leaves PlayerName untouched.
        if (result.InfoResultPayload.PlayerProfile != null && (!string.IsNullOrEmpty(result.InfoResultPayload.PlayerProfile.DisplayName)))
        {
            PlayerName = result.InfoResultPayload.PlayerProfile.DisplayName;
        }
        PlayerPotrait = result.InfoResultPayload.AccountInfo.TitleInfo.AvatarUrl;
        Singleton<UIManager>.Instance.menuWindow.settingsWindow.SetPlayfabID(result.PlayFabId);
        // A login from the conflict flow only saves the current data and skips title data, cloud
        // save loading and game initialization.
        if (fromInGameLogin)
        {
            Singleton<SaveManager>.Instance.SaveData(true);
        }
        else
        {
            if (Singleton<UIManager>.Instance.introManager.homeScreenPlayFabIDTxt != null)
            {
                Singleton<UIManager>.Instance.introManager.homeScreenPlayFabIDTxt.text = "ID: " + result.PlayFabId;
            }
            if (result.InfoResultPayload.TitleData.ContainsKey("MaxAdsPerSession"))
            {
                // int.Parse throws if the value is not a whole number, which ends this handler
                // before the later steps.
                Singleton<AdsManager>.Instance.MaxAdsPerSession = int.Parse(result.InfoResultPayload.TitleData["MaxAdsPerSession"]);
            }
            if (result.InfoResultPayload.TitleData.ContainsKey("follow_link"))
            {
                FollowLink = result.InfoResultPayload.TitleData["follow_link"];
            }
            if (result.InfoResultPayload.TitleData.ContainsKey("google_play_link"))
            {
                GooglePlayLink = result.InfoResultPayload.TitleData["google_play_link"];
            }
            if (result.InfoResultPayload.TitleData.ContainsKey("ios_link"))
            {
                IOSLink = result.InfoResultPayload.TitleData["ios_link"];
            }
            if (result.InfoResultPayload.TitleData.ContainsKey("playphone_link"))
            {
                PlayPhoneLink = result.InfoResultPayload.TitleData["playphone_link"];
            }
            if (result.InfoResultPayload.TitleData.ContainsKey("amazon_link"))
            {
                AmazonLink = result.InfoResultPayload.TitleData["amazon_link"];
            }
            if (result.InfoResultPayload.TitleData.ContainsKey("support_mail"))
            {
                supportID = result.InfoResultPayload.TitleData["support_mail"];
            }
            if (result.InfoResultPayload.TitleData.ContainsKey("android_version"))
            {
                // A negative result from HNExtensions.CompareVersion shows the force-update popup
                // and returns, so cloud save, game initialization and the load analytics never
                // run.
                int versionInfo = HNExtensions.CompareVersion(result.InfoResultPayload.TitleData["android_version"], Application.version);
                if (versionInfo < 0)
                {
                    //popup older version Info.
                    Singleton<PopUpManager>.Instance.ShowForceUpdate();
                    return;
                }
            }
            if (result.InfoResultPayload.TitleData.ContainsKey("coupon_password"))
            {
                VoucherPassword = result.InfoResultPayload.TitleData["coupon_password"];
            }
            // The music settings are only written while MusicManager.destroyed is false.
            if (!MusicManager.destroyed && result.InfoResultPayload.TitleData.ContainsKey("apple_music_token"))
            {
                Singleton<MusicManager>.Instance.DeveloperToken = result.InfoResultPayload.TitleData["apple_music_token"];
            }
            if (!MusicManager.destroyed && result.InfoResultPayload.TitleData.ContainsKey("playlist_ids"))
            {
                Singleton<MusicManager>.Instance.PlaylistIDs = result.InfoResultPayload.TitleData["playlist_ids"];
            }

            // Cloud save is enabled and server time requested before the online save is loaded.
            Singleton<SaveManager>.Instance.IsCloudSaveEnabled = true;
            Singleton<TimeManager>.Instance.GetServerTime();
            // The "Cookie" user data entry holds the cloud save; a new account without it loads
            // with an empty string.
            if (result.InfoResultPayload.UserData.ContainsKey("Cookie"))
            {
                Singleton<SaveManager>.Instance.LoadOnlineSaveData(result.InfoResultPayload.UserData["Cookie"].Value);
            }
            else
            {
                Singleton<SaveManager>.Instance.LoadOnlineSaveData(string.Empty);
            }
            // The event record (the board registered for, with its rank and tier once closed) lives
            // under the "HalloweenEvent" key. An account without it keeps the default.
            if (result.InfoResultPayload.UserData.ContainsKey("HalloweenEvent"))
            {
                Singleton<EventManager>.Instance.UserData = JsonUtility.FromJson<EventUserData>(result.InfoResultPayload.UserData["HalloweenEvent"].Value);
            }

            // A missing "configData" key gives the same empty config that OnLoginError passes.
            string configData = string.Empty;
            if (result.InfoResultPayload.TitleData.ContainsKey("configData"))
            {
                configData = result.InfoResultPayload.TitleData["configData"];
            }
            Singleton<GameManager>.Instance.StartInit(configData);
            
            // The coroutine polls each frame until FBEmail is set, so it only sends the request
            // once a Graph callback has supplied an email.
            StartCoroutine(AttachEmailToPlayfab(result.PlayFabId));

            // Only a login that created the account raises the first-time event.
            if (result.NewlyCreated)
            {
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("FTUEEvent:First Time Load Started");
            }

            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("GameLoadEvent:Load_Started");
        }
    }

    void OnLoginError(PlayFabError error)
    {
        // A banned account stops at the ban popup and the game is not started.
        if (error.Error == PlayFabErrorCode.AccountBanned)
        {
            Singleton<PopUpManager>.Instance.ShowBanned();
            return;
        }
        Debug.Log("Login failed : " + error.Error);
        // Any other error switches to offline play: cloud save off, local time, online data reset
        // and a game start with an empty config.
        Singleton<SaveManager>.Instance.IsCloudSaveEnabled = false;
        Singleton<TimeManager>.Instance.SetLocalServerTime();
        Singleton<SaveManager>.Instance.ResetOnlineData();
        Singleton<GameManager>.Instance.StartInit(string.Empty);
        Singleton<UIManager>.Instance.menuWindow.settingsWindow.SetPlayfabID(string.Empty);
    }

    #region Account Selection and Linking.
    public void InGameAuthenticate()
    {
        // Works as a toggle: when already logged in, it logs out, stops saving, deletes local data
        // and forces a quit. Otherwise it opens the Facebook login with the tint panel shown until
        // OnFBLogin hides it.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();
            Singleton<SaveManager>.Instance.StopSaving = true;
            Singleton<SaveManager>.Instance.DeleteLocal();
            Singleton<PopUpManager>.Instance.ShowForceQuit();
            return;
        }
        else
        {
            //handle FB login.
            Singleton<UIManager>.Instance.AdTintPanel.Show();
            FB.Mobile.ShareDialogMode = ShareDialogMode.NATIVE;
            FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, OnFBLogin);
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:FBLogin_Started");
        }
    }

    public void InGameSocialAuthenticate()
    {
        Singleton<UIManager>.Instance.AdTintPanel.Show();
        // An already authenticated user is linked at once; otherwise authentication runs first and
        // DelayedSocialLoginResult links after it.
        if (Social.localUser.authenticated)
        {
            PlayfabLinkTOGPG();
        }
        else
        {
            Social.localUser.Authenticate(OnSocialLogin);
        }
    }

    void OnSocialLogin(bool success)
    {
        StartCoroutine(DelayedSocialLoginResult(success));
    }

    IEnumerator DelayedSocialLoginResult(bool result)
    {
        // On success the link is made and socialConnect is set so the next launch tries social
        // authentication; on failure only the tint panel is hidden.
        yield return new WaitForSeconds(1);
        if (result)
        {
            PlayfabLinkTOGPG();
            ObscuredPrefs.SetBool("socialConnect", true);
        }
        else
        {
            Debug.Log("Failed to login to Google play/ Gamecenter");
            Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
        }
    }

    private void OnFBLogin(ILoginResult result)
    {
        // The result is checked in this order: null, error text, cancellation, then a non-empty
        // raw result, which is the success path.
        if (result == null)
        {
            Debug.LogError("FB Login returned null");
            Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:FBLogin_Failed");
            return;
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.LogError("Error in FB Login : " + result.Error);
            Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:FBLogin_Failed");
        }
        else if (result.Cancelled)
        {
            Debug.LogError("FB Login cancelled : " + result.Cancelled);
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:FBLogin_Failed");
            Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.LogError("FB Login successful");
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:FBLogin_Successful");
            // Links the token to the account already signed in, then fetches profile fields for
            // analytics and FBEmail.
            PlayFabLinkToFacebook();
            GetFBData();
            Singleton<UIManager>.Instance.menuWindow.settingsWindow.UpdateSocialData();
        }
    }

    void GetFBData()
    {
        FB.API("/me?fields=id,birthday,gender,email", HttpMethod.GET, FBCallback);
    }

    void FBCallback(IGraphResult result)
    {
        // Reads id, gender, birthday and email; a gender other than "male" or "female" is sent as
        // Undefined.
        foreach (KeyValuePair<string, object> pair in result.ResultDictionary)
        {
            if (pair.Key == "id")
            {
                GameAnalyticsSDK.GameAnalytics.SetFacebookId(pair.Value.ToString());
            }
            else if (pair.Key == "gender")
            {
                if (pair.Value.ToString() == "male")
                {
                    GameAnalyticsSDK.GameAnalytics.SetGender(GameAnalyticsSDK.GAGender.male);

                }
                else if (pair.Value.ToString() == "female")
                {
                    GameAnalyticsSDK.GameAnalytics.SetGender(GameAnalyticsSDK.GAGender.female);
                }
                else
                {
                    GameAnalyticsSDK.GameAnalytics.SetGender(GameAnalyticsSDK.GAGender.Undefined);
                }
            }
            else if (pair.Key == "birthday")
            {
                // A year-only value splits into one part and is used as the year; a value with two
                // slashes splits into three parts and the third part is the year; any other shape
                // sets no birth year.
                string[] splitDate = pair.Value.ToString().Split('/');
                if (splitDate.Length == 1)
                {
                    //YEAR
                    GameAnalyticsSDK.GameAnalytics.SetBirthYear(int.Parse(splitDate[0]));
                }
                else if (splitDate.Length == 3)
                {
                    //MM/DD/YEAR
                    GameAnalyticsSDK.GameAnalytics.SetBirthYear(int.Parse(splitDate[2]));
                }
            }
            else if (pair.Key == "email")
            {
                FBEmail = pair.Value.ToString();
            }
        }
    }

    void ShowConflictPopup(Action oldOverwriteCallback, Action conflictPopup)
    {
        // The first action asks to confirm overwriting the current save and then forces a quit;
        // the second asks to confirm overwriting the old save and then runs oldOverwriteCallback.
        // Declining either confirmation runs conflictPopup, which shows the conflict popup again.
        Singleton<PopUpManager>.Instance.ShowAcoountConflictPopup(() =>
        {
            ShowConfirmation("Your current saved data will be overwritten.\nDo you want to continue?", () => {
                Singleton<PopUpManager>.Instance.ShowForceQuit();
            }, conflictPopup);
        }, () =>
        {
            ShowConfirmation("Your old saved data will be overwritten.\nDo you want to continue?", oldOverwriteCallback, conflictPopup);
        });
    }

    public void PlayFabLinkToFacebook()
    {
        LinkFacebookAccountRequest request = new LinkFacebookAccountRequest();
        // Needs a current Facebook access token.
        request.AccessToken = AccessToken.CurrentAccessToken.TokenString;
        PlayFabClientAPI.LinkFacebookAccount(request, FacebookLinkSuccess, FacebookLinkFailed);
    }

    void FacebookLinkSuccess(LinkFacebookAccountResult result)
    {
        // After the link, the device-ID link is removed from the account.
        UnLinkCustomID();
        Singleton<UIManager>.Instance.AdTintPanel.Hide();

        //Show Facebook reward
        if (!ObscuredPrefs.GetBool("FacebookRewardGiven", false))
        {
            Singleton<CrystalSpawner>.Instance.Explode(facebookLoginReward, 2);
        }
        UpdateFBRewardStatus();
        StartCoroutine(AttachEmailToPlayfab(PlayFabID));
    }

    void FacebookLinkFailed(PlayFabError error)
    {
        Debug.Log("Facebook account linking failed " + error.Error);
        // Set before the popup so that a FacebookLogin chosen from the conflict goes down the
        // in-game path of OnPlayfabLoginResult.
        fromInGameLogin = true;
        if (error.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed)
        {
            // An already claimed Facebook account marks the reward as given without paying it and
            // offers the conflict choice; other errors only hide the panel.
            UpdateFBRewardStatus();
            ShowFBConflictPopup();
            Singleton<UIManager>.Instance.AdTintPanel.Hide();
        }
        else
        {
            Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
        }
    }

    void ShowFBConflictPopup()
    {
        // Passes itself as the decline action, so backing out of a confirmation returns to this
        // same conflict popup.
        ShowConflictPopup(FacebookLogin, ShowFBConflictPopup);
    }

    void ShowConfirmation(string msg, Action callback, Action conflictPopup)
    {
        Singleton<PopUpManager>.Instance.ShowConfirmationPopup(msg, callback, conflictPopup);
    }

    public void PlayfabLinkTOGPG()
    {
        // Refreshes or restores the auth code before linking.
        GetAuth();
        var request = new LinkGoogleAccountRequest()
        {
            ServerAuthCode = gpgAuth,
        };
        PlayFabClientAPI.LinkGoogleAccount(request, GPGLinkSuccess, GPGLinkFailed);
    }

    void GPGLinkSuccess(LinkGoogleAccountResult result)
    {
        Debug.Log("Google account linking succesfull");
        // Same follow-up as a Facebook link, without the reward or the email attachment.
        UnLinkCustomID();
        Singleton<UIManager>.Instance.AdTintPanel.Hide();

    }

    void GPGLinkFailed(PlayFabError error)
    {
        Debug.Log("Google account linking failed " + error.Error);
        // Mirrors FacebookLinkFailed for Google, without touching the reward flag.
        fromInGameLogin = true;
        if (error.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed)
        {
            ShowGPGConflictPopup();
            Singleton<UIManager>.Instance.AdTintPanel.Hide();
        }
        else
        {
            Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
        }
    }

    void ShowGPGConflictPopup()
    {
        ShowConflictPopup(GooglePlayLogin, ShowGPGConflictPopup);
    }

    public void UnLinkCustomID()
    {
        UnlinkCustomIDRequest request = new UnlinkCustomIDRequest();
        // Unlinks the custom ID from the signed-in account; both outcomes are only logged.
        PlayFabClientAPI.UnlinkCustomID(request, UnlinkCustomSuccess, UnlinkCustomFailed);
    }

    void UnlinkCustomFailed(PlayFabError obj)
    {
        Debug.Log("Failed to unlink custom ID " + obj.ErrorMessage);
    }

    void UnlinkCustomSuccess(UnlinkCustomIDResult obj)
    {
        Debug.Log("Successfully unlinked custom ID");
    }
    #endregion


    #region name change.
    /// <summary>
    /// Function to retreive the player's display Name.
    /// </summary>
    public void GetDisplayName(Action successAction = null, Action failureAction = null)
    {
        // The callbacks wait in fields until the profile reply; the tint panel stays shown while
        // the request is pending.
        successCallback = successAction;
        failureCallback = failureAction;
        PlayFabClientAPI.GetPlayerProfile(new GetPlayerProfileRequest() { PlayFabId = PlayFabID }, OnPlayerProfileRecieved, OnPlayFabNameChangeError);
        Singleton<UIManager>.Instance.AdTintPanel.Show();
    }

    void OnPlayerProfileRecieved(GetPlayerProfileResult result)
    {
        // Assigned even when the display name is null or empty, which makes HasName false.
        PlayerName = result.PlayerProfile.DisplayName;
        Singleton<UIManager>.Instance.AdTintPanel.Hide();
        if (successCallback != null)
        {
            successCallback();
        }
    }

    void OnPlayerProfileError(PlayFabError error)
    {
        Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
        if (failureCallback != null)
        {
            failureCallback();
        }
    }

    public void SendTextNameToPlayfab(string newName)
    {
        // The name is lowercased before sending, so "Alex" is stored as "alex"; PlayerName changes
        // only when the server confirms.
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest() { DisplayName = newName.ToLower() }, PlayfabDisplayNameUpdated, OnPlayFabNameChangeError);
        Singleton<UIManager>.Instance.AdTintPanel.Show();
    }

    void PlayfabDisplayNameUpdated(UpdateUserTitleDisplayNameResult result)
    {
        // An empty previous name tells namePopup that this was the player's first name.
        string previousName = PlayerName;
        PlayerName = result.DisplayName;
        Singleton<UIManager>.Instance.AdTintPanel.Hide();
        Singleton<UIManager>.Instance.menuWindow.statsWindow.UpdateName();
        Singleton<UIManager>.Instance.namePopup.UpdateName(result.DisplayName, previousName == string.Empty);
    }

    void OnPlayFabNameChangeError(PlayFabError error)
    {
        Debug.Log("Playfab name change error. Error message : " + error.ErrorMessage);
        // Shared error handler for fetching and for changing the name; it shows PlayFab's message
        // in the name popup.
        Singleton<UIManager>.Instance.namePopup.ShowError(error.ErrorMessage);
        Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
    }
    #endregion

    #region utility.
    public void UpdatePlayerPotrait(string newPotrait)
    {
        UpdateAvatarUrlRequest request = new UpdateAvatarUrlRequest();
        request.ImageUrl = newPotrait;
        // The requested URL is held here; success moves it to PlayerPotrait, while failure
        // discards it and refreshes the popup, which keeps the old portrait.
        tempPotrait = newPotrait;
        PlayFabClientAPI.UpdateAvatarUrl(request, PlayfabPotraitUpdated, OnPlayFabPotraitChangeError);
    }

    void PlayfabPotraitUpdated(EmptyResult result)
    {
        PlayerPotrait = tempPotrait;
        tempPotrait = null;
        Singleton<UIManager>.Instance.namePopup.UpdatePotrait();
        Singleton<UIManager>.Instance.menuWindow.statsWindow.UpdatePotrait();
    }

    void OnPlayFabPotraitChangeError(PlayFabError error)
    {
        Debug.Log("Playfab potrait change error. Error message : " + error.ErrorMessage);
        tempPotrait = null;
        Singleton<UIManager>.Instance.namePopup.UpdatePotrait();
    }

    void UpdateFBRewardStatus()
    {
        // Set whether or not a reward was paid, and the Facebook popup is hidden.
        ObscuredPrefs.SetBool("FacebookRewardGiven", true);
        Singleton<PopUpManager>.Instance.HideFBPopup();
    }

    IEnumerator AttachEmailToPlayfab(string playfabID)
    {
        // Yields one frame per loop until FBCallback has stored an email.
        while (string.IsNullOrEmpty(FBEmail))
        {
            yield return null;
        }
        // Registers the PlayFab ID as username with the Facebook email and a random password; the
        // outcome is only logged.
        var request = new AddUsernamePasswordRequest()
        {
            Username = playfabID,
            Email = FBEmail,
            Password = HNExtensions.GenerateRandomPassword(),
        };
        PlayFabClientAPI.AddUsernamePassword(request, (AddUsernamePasswordResult emailResult) =>
        {
            Debug.Log("Email added successfully");
        }, (PlayFabError error) =>
        {
            Debug.Log("Email add error : " + error.Error);
        });
    }
    #endregion
}
