// Stand-in for PlayFab's client models (PlayFab.ClientModels): the requests and results the game sends and reads.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// Unlike the PlayFab SDK, these classes have no shared request or result base and carry only
    /// the fields declared here.
    /// </summary>
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetPlayerStatistics, GetTitleData, GetPlayerProfile, GetUserAccountInfo, GetUserData, GetUserInventory, GetUserVirtualCurrency;
    }

    public class LoginWithCustomIDRequest
    {
        public string TitleId, CustomId;
        public bool CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithFacebookRequest
    {
        public string TitleId, AccessToken;
        public bool CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithGoogleAccountRequest
    {
        public string TitleId, ServerAuthCode;
        public bool CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithGameCenterRequest
    {
        public string TitleId, PlayerId;
        public bool CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginResult
    {
        public string PlayFabId;
        public bool NewlyCreated;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public Dictionary<string, string> TitleData;
        public Dictionary<string, UserDataRecord> UserData;
        public PlayerProfileModel PlayerProfile;
        public UserAccountInfo AccountInfo;
    }

    public class UserDataRecord
    {
        public string Value;
    }

    public class PlayerProfileModel
    {
        public string DisplayName, AvatarUrl;
    }

    public class UserAccountInfo
    {
        public UserTitleInfo TitleInfo;
    }

    public class UserTitleInfo
    {
        public string AvatarUrl;
    }

    public class PlayerProfileViewConstraints
    {
        public bool ShowAvatarUrl, ShowDisplayName;
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int MaxResultsCount;
        public int? Version;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetLeaderboardAroundPlayerRequest
    {
        public string StatisticName;
        public int MaxResultsCount;
        public int? Version;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId, DisplayName;
        public int Position, StatValue;
        public PlayerProfileModel Profile;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
        public int Version;
        public DateTime? NextReset;
    }

    public class GetLeaderboardAroundPlayerResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool GeneratePlayStreamEvent;
    }

    public class ExecuteCloudScriptResult
    {
        public object FunctionResult;
    }

    public class GetUserDataRequest
    {
        public List<string> Keys;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class GetTimeRequest
    {
    }

    public class GetTimeResult
    {
        public DateTime Time;
    }

    public class GetPlayerProfileRequest
    {
        public string PlayFabId;
    }

    public class GetPlayerProfileResult
    {
        public PlayerProfileModel PlayerProfile;
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
        public string DisplayName;
    }

    public class UpdateAvatarUrlRequest
    {
        public string ImageUrl;
    }

    public class EmptyResult
    {
    }

    public class LinkFacebookAccountRequest
    {
        public string AccessToken;
    }

    public class LinkFacebookAccountResult
    {
    }

    public class LinkGoogleAccountRequest
    {
        public string ServerAuthCode;
    }

    public class LinkGoogleAccountResult
    {
    }

    public class UnlinkCustomIDRequest
    {
    }

    public class UnlinkCustomIDResult
    {
    }

    public class AddUsernamePasswordRequest
    {
        public string Username, Email, Password;
    }

    public class AddUsernamePasswordResult
    {
    }

    public class WriteClientPlayerEventRequest
    {
        public string EventName;
        public Dictionary<string, object> Body;
    }

    public class WriteEventResponse
    {
    }

    public class RedeemCouponRequest
    {
        public string CouponCode;
    }

    public class RedeemCouponResult
    {
        public List<ItemInstance> GrantedItems;
    }

    public class ItemInstance
    {
        public string ItemId, ItemInstanceId;
    }

    public class ConsumeItemRequest
    {
        public string ItemInstanceId;
        public int ConsumeCount;
    }

    public class ConsumeItemResult
    {
    }
}
