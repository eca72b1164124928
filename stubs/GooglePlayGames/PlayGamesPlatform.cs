// Stand-in for Google Play Games (PlayGamesPlatform, PlayGamesClientConfiguration): it activates, but nobody is ever signed in here, so there is no server auth code and achievement unlocks fail.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder AddOauthScope(string scope)
            {
                return this;
            }

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                return this;
            }

            public Builder RequestIdToken()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        /// <summary>
        /// Always false here; in Google Play Games it turns true after a successful sign-in.
        /// </summary>
        public bool IsAuthenticated()
        {
            return false;
        }

        public string GetServerAuthCode()
        {
            return null;
        }

        public void SignOut()
        {
        }

        public void ShowAchievementsUI()
        {
        }

        public void UnlockAchievement(string achievementID, Action<bool> callback)
        {
            callback?.Invoke(false);
        }
    }
}
