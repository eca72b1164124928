// Stand-in for PlayFab's client API: each call is answered by the in-process title (PlayFabServer) on a later frame.
using System;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return PlayFabServer.Current.Session != null;
        }

        /// <summary>
        /// No HTTP request is sent: on a later frame the call runs against PlayFabServer.Current.
        /// An offline device gets a ServiceUnavailable error, a PlayFabException goes to the error
        /// callback, and any other exception is not caught here.
        /// </summary>
        static void Send<T>(Func<PlayFabServer, T> call, Action<T> resultCallback, Action<PlayFabError> errorCallback)
        {
            ServiceLoop.Later(() =>
            {
                T result;
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    errorCallback?.Invoke(new PlayFabError { Error = PlayFabErrorCode.ServiceUnavailable, ErrorMessage = "Cannot reach the server" });
                    return;
                }
                try
                {
                    result = call(PlayFabServer.Current);
                }
                catch (PlayFabException e)
                {
                    errorCallback?.Invoke(e.Error);
                    return;
                }
                resultCallback?.Invoke(result);
            });
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // TitleId is ignored here, so the login is keyed only by the kind of account and its
            // id; PlayFab uses TitleId to pick the title.
            Send(s => s.Login("custom", request.CustomId, request.CreateAccount, request.InfoRequestParameters), resultCallback, errorCallback);
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => s.Login("facebook", request.AccessToken, request.CreateAccount, request.InfoRequestParameters), resultCallback, errorCallback);
        }

        public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => s.Login("google", request.ServerAuthCode, request.CreateAccount, request.InfoRequestParameters), resultCallback, errorCallback);
        }

        public static void LoginWithGameCenter(LoginWithGameCenterRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => s.Login("gamecenter", request.PlayerId, request.CreateAccount, request.InfoRequestParameters), resultCallback, errorCallback);
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => { s.Link("facebook", request.AccessToken); return new LinkFacebookAccountResult(); }, resultCallback, errorCallback);
        }

        public static void LinkGoogleAccount(LinkGoogleAccountRequest request, Action<LinkGoogleAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => { s.Link("google", request.ServerAuthCode); return new LinkGoogleAccountResult(); }, resultCallback, errorCallback);
        }

        public static void UnlinkCustomID(UnlinkCustomIDRequest request, Action<UnlinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => { s.UnlinkCustomId(); return new UnlinkCustomIDResult(); }, resultCallback, errorCallback);
        }

        public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => { s.AddUsernamePassword(request); return new AddUsernamePasswordResult(); }, resultCallback, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => new UpdateUserTitleDisplayNameResult { DisplayName = s.SetDisplayName(request.DisplayName) }, resultCallback, errorCallback);
        }

        public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => { s.SetAvatarUrl(request.ImageUrl); return new EmptyResult(); }, resultCallback, errorCallback);
        }

        public static void GetPlayerProfile(GetPlayerProfileRequest request, Action<GetPlayerProfileResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => new GetPlayerProfileResult { PlayerProfile = s.GetProfile(request.PlayFabId) }, resultCallback, errorCallback);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => new GetUserDataResult { Data = s.GetUserData(request.Keys) }, resultCallback, errorCallback);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => new GetTimeResult { Time = s.GetTime() }, resultCallback, errorCallback);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => s.GetLeaderboard(request), resultCallback, errorCallback);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => new GetLeaderboardAroundPlayerResult { Leaderboard = s.GetLeaderboardAroundPlayer(request) }, resultCallback, errorCallback);
        }

        /// <summary>
        /// customData is dropped, whereas the PlayFab SDK hands it back on the result.
        /// </summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Send(s => new ExecuteCloudScriptResult { FunctionResult = s.ExecuteCloudScript(request) }, resultCallback, errorCallback);
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => { s.WriteEvent(request.EventName, request.Body); return new WriteEventResponse(); }, resultCallback, errorCallback);
        }

        public static void RedeemCoupon(RedeemCouponRequest request, Action<RedeemCouponResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(s => new RedeemCouponResult { GrantedItems = s.RedeemCoupon(request.CouponCode) }, resultCallback, errorCallback);
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // Only the item instance id is passed on and ConsumeCount is ignored, whereas PlayFab
            // consumes that many uses.
            Send(s => { s.ConsumeItem(request.ItemInstanceId); return new ConsumeItemResult(); }, resultCallback, errorCallback);
        }
    }
}
