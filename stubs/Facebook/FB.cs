// Stand-in for the Facebook SDK (Facebook.Unity): FB initialises at once; nobody is logged in, a login answers cancelled and graph calls answer with an error.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
    }

    public enum ShareDialogMode
    {
        NATIVE,
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    internal sealed class FBResult : ILoginResult, IGraphResult
    {
        public string Error { get; }
        public bool Cancelled { get; }
        public string RawResult { get; }
        public IDictionary<string, object> ResultDictionary { get; }

        internal FBResult(string key, object value, string rawResult, string error = null)
        {
            ResultDictionary = new Dictionary<string, object> { { key, value } };
            RawResult = rawResult;
            Cancelled = error == null;
            Error = error;
        }
    }

    public class AccessToken
    {
        // Nobody is logged in, so there is no token.
        public static AccessToken CurrentAccessToken { get; }

        public string TokenString { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Always false in this stub, whereas the Facebook SDK reports true once a login has left a
        /// current access token.
        /// </summary>
        public static bool IsLoggedIn
        {
            get { return false; }
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.Reset += () => IsInitialized = false;
        }

        /// <summary>
        /// Initialisation finishes at once and onHideUnity is never called; in the Facebook SDK,
        /// Init completes asynchronously.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            callback?.Invoke(new FBResult("cancelled", true, "{\"cancelled\":true}"));
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, Action<IGraphResult> callback)
        {
            const string error = "An active access token must be used to query information about the current user.";
            callback?.Invoke(new FBResult("error", error, "{\"error\":\"" + error + "\"}", error));
        }

        public static class Mobile
        {
            public static ShareDialogMode ShareDialogMode { get; set; }
        }
    }
}
