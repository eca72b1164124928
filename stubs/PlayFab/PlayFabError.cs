// Stand-in for PlayFab's error answer (PlayFabError, PlayFabErrorCode), PlayFabSettings and the SDK's namespaces the game imports.
using System;
using System.Security.Cryptography;
using System.Text;

namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        InvalidParams,
        NotAuthenticated,
        AccountNotFound,
        AccountBanned,
        LinkedAccountAlreadyClaimed,
        NameNotAvailable,
        UsernameNotAvailable,
        CouponCodeNotFound,
        CouponAlreadyRedeemed,
        ItemNotFound,
        CloudScriptNotFound,
        ServiceUnavailable,
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return Error + ": " + ErrorMessage;
        }
    }

    public static class PlayFabSettings
    {
        // This machine's stable id, as Unity's device id would be.
        public static string DeviceUniqueIdentifier
        {
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }
    }
}

namespace PlayFab.Json
{
    internal static class JsonNamespace
    {
    }
}

namespace PlayFab.AuthenticationModels
{
    internal static class AuthenticationModelsNamespace
    {
    }
}
