// Stand-in for the game's PlayFab title (the server): accounts and logins, user data, daily statistics and their leaderboards, title data, the clock and the game's cloud-script functions, kept in memory for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    internal sealed class PlayFabException : Exception
    {
        internal readonly PlayFabError Error;

        internal PlayFabException(PlayFabErrorCode code, string message) : base(message)
        {
            Error = new PlayFabError { Error = code, ErrorMessage = message };
        }
    }

    internal sealed class PlayFabAccount
    {
        internal string Id, DisplayName, AvatarUrl, Username, Email, EventStat;
        internal bool Banned;
        internal int EventVersion = -1, ClaimedVersion = -1;
        internal readonly Dictionary<string, string> Data = new Dictionary<string, string>();
        internal readonly Dictionary<(string Stat, int Version), int> Stats = new Dictionary<(string, int), int>();
        internal readonly List<(string Name, Dictionary<string, object> Body)> Events = new List<(string, Dictionary<string, object>)>();
    }

    internal sealed class PlayFabServer
    {
        static PlayFabServer current;

        // The clock starts at the real time when the server is made and then follows the game's unscaled time.
        readonly DateTime start = DateTime.UtcNow.AddSeconds(-Time.unscaledTime);
        readonly List<PlayFabAccount> accounts = new List<PlayFabAccount>();
        readonly Dictionary<string, PlayFabAccount> logins = new Dictionary<string, PlayFabAccount>();
        readonly Dictionary<string, string> titleData = LoadTitleData();
        internal PlayFabAccount Session;

        internal static PlayFabServer Current
        {
            get { return current ??= new PlayFabServer(); }
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.Reset += () => current = null;
        }

        DateTime Now
        {
            get { return start.AddSeconds(Time.unscaledTime); }
        }

        internal DateTime GetTime()
        {
            _ = Me;
            return Now;
        }

        // Statistics reset every day at midnight (server time); each day is a new leaderboard version.
        int Version
        {
            get { return (Now.Date - start.Date).Days; }
        }

        PlayFabAccount Me
        {
            get { return Session ?? throw Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method"); }
        }

        internal static PlayFabException Fail(PlayFabErrorCode code, string message)
        {
            return new PlayFabException(code, message);
        }

        static Dictionary<string, string> LoadTitleData()
        {
            string text = SceneStandIn.ReadData("TitleData");
            return text != null ? JsonSerializer.Deserialize<Dictionary<string, string>>(text) : new Dictionary<string, string>();
        }

        static string Key(string kind, string id)
        {
            return string.IsNullOrEmpty(id) ? throw Fail(PlayFabErrorCode.InvalidParams, "Invalid input parameters") : kind + ":" + id;
        }

        #region Accounts

        internal LoginResult Login(string kind, string id, bool createAccount, GetPlayerCombinedInfoRequestParams info)
        {
            string key = Key(kind, id);
            bool created = !logins.TryGetValue(key, out PlayFabAccount account);
            if (created)
            {
                if (!createAccount)
                {
                    throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                }
                account = new PlayFabAccount { Id = (accounts.Count + 1).ToString("X16") };
                accounts.Add(account);
                logins[key] = account;
            }
            if (account.Banned)
            {
                throw Fail(PlayFabErrorCode.AccountBanned, "The account making this request is currently banned");
            }
            Session = account;
            GetPlayerCombinedInfoResultPayload payload = info == null ? null : new GetPlayerCombinedInfoResultPayload
            {
                TitleData = info.GetTitleData ? new Dictionary<string, string>(titleData) : null,
                UserData = info.GetUserData ? UserData(account, null) : null,
                PlayerProfile = info.GetPlayerProfile ? Profile(account, null) : null,
                AccountInfo = info.GetUserAccountInfo ? new UserAccountInfo { TitleInfo = new UserTitleInfo { AvatarUrl = account.AvatarUrl } } : null,
            };
            return new LoginResult { PlayFabId = account.Id, NewlyCreated = created, InfoResultPayload = payload };
        }

        internal void Link(string kind, string id)
        {
            string key = Key(kind, id);
            if (logins.TryGetValue(key, out PlayFabAccount owner) && owner != Me)
            {
                throw Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Linked account already claimed");
            }
            logins[key] = Me;
        }

        internal void UnlinkCustomId()
        {
            PlayFabAccount me = Me;
            foreach (string key in logins.Where(p => p.Value == me && p.Key.StartsWith("custom:")).Select(p => p.Key).ToList())
            {
                logins.Remove(key);
            }
        }

        internal void AddUsernamePassword(AddUsernamePasswordRequest request)
        {
            PlayFabAccount me = Me;
            if (request.Username == null || request.Username.Length < 3 || request.Username.Length > 20 || request.Email == null || !request.Email.Contains('@') || request.Password == null || request.Password.Length < 6)
            {
                throw Fail(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
            }
            if (accounts.Any(a => a != me && a.Username == request.Username))
            {
                throw Fail(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
            }
            me.Username = request.Username;
            me.Email = request.Email;
        }

        internal string SetDisplayName(string name)
        {
            PlayFabAccount me = Me;
            if (name == null || name.Length < 3 || name.Length > 25)
            {
                throw Fail(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
            }
            if (accounts.Any(a => a != me && a.DisplayName == name))
            {
                throw Fail(PlayFabErrorCode.NameNotAvailable, "Name not available");
            }
            return me.DisplayName = name;
        }

        internal void SetAvatarUrl(string url)
        {
            Me.AvatarUrl = url;
        }

        internal PlayerProfileModel GetProfile(string playFabId)
        {
            _ = Me;
            PlayFabAccount account = accounts.Find(a => a.Id == playFabId) ?? throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
            return Profile(account, null);
        }

        static PlayerProfileModel Profile(PlayFabAccount account, PlayerProfileViewConstraints show)
        {
            return new PlayerProfileModel
            {
                DisplayName = show == null || show.ShowDisplayName ? account.DisplayName : null,
                AvatarUrl = show != null && show.ShowAvatarUrl ? account.AvatarUrl : null,
            };
        }

        internal void WriteEvent(string name, Dictionary<string, object> body)
        {
            Me.Events.Add((name, body));
        }

        internal Dictionary<string, UserDataRecord> GetUserData(List<string> keys)
        {
            return UserData(Me, keys);
        }

        Dictionary<string, UserDataRecord> UserData(PlayFabAccount account, List<string> keys)
        {
            Settle(account);
            return account.Data.Where(p => keys == null || keys.Contains(p.Key)).ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value });
        }

        internal List<ItemInstance> RedeemCoupon(string code)
        {
            _ = Me;
            // No coupon was ever issued on this title.
            throw Fail(PlayFabErrorCode.CouponCodeNotFound, "Coupon code not found: " + code);
        }

        internal void ConsumeItem(string itemInstanceId)
        {
            _ = Me;
            // Inventories stay empty: only coupons grant items and none exist.
            throw Fail(PlayFabErrorCode.ItemNotFound, "Item not found: " + itemInstanceId);
        }

        #endregion

        #region Leaderboards

        List<PlayFabAccount> Ranked(string stat, int version)
        {
            return accounts.Where(a => a.Stats.ContainsKey((stat, version))).OrderByDescending(a => a.Stats[(stat, version)]).ToList();
        }

        static PlayerLeaderboardEntry Entry(PlayFabAccount account, int position, string stat, int version, PlayerProfileViewConstraints show)
        {
            return new PlayerLeaderboardEntry
            {
                PlayFabId = account.Id,
                DisplayName = account.DisplayName,
                Position = position,
                StatValue = account.Stats.TryGetValue((stat, version), out int value) ? value : 0,
                Profile = Profile(account, show),
            };
        }

        internal GetLeaderboardResult GetLeaderboard(GetLeaderboardRequest request)
        {
            _ = Me;
            int version = request.Version ?? Version;
            return new GetLeaderboardResult
            {
                Version = version,
                NextReset = Now.Date.AddDays(1),
                Leaderboard = Ranked(request.StatisticName, version).Take(request.MaxResultsCount).Select((a, i) => Entry(a, i, request.StatisticName, version, request.ProfileConstraints)).ToList(),
            };
        }

        // The player is listed even without a value, after everyone ranked.
        internal List<PlayerLeaderboardEntry> GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request)
        {
            PlayFabAccount me = Me;
            int version = Version;
            List<PlayFabAccount> ranked = Ranked(request.StatisticName, version);
            if (!ranked.Contains(me))
            {
                ranked.Add(me);
            }
            int first = Math.Max(0, Math.Min(ranked.IndexOf(me) - request.MaxResultsCount / 2, ranked.Count - request.MaxResultsCount));
            return ranked.Skip(first).Take(request.MaxResultsCount).Select((a, i) => Entry(a, first + i, request.StatisticName, version, request.ProfileConstraints)).ToList();
        }

        #endregion

        #region Cloud script

        internal object ExecuteCloudScript(ExecuteCloudScriptRequest request)
        {
            PlayFabAccount me = Me;
            IDictionary<string, string> args = request.FunctionParameter as IDictionary<string, string> ?? new Dictionary<string, string>();
            object result = Run(me, request.FunctionName, args);
            if (request.GeneratePlayStreamEvent)
            {
                me.Events.Add(("player_executed_cloudscript", new Dictionary<string, object> { { "FunctionName", request.FunctionName } }));
            }
            return result;
        }

        static string Arg(IDictionary<string, string> args, string name)
        {
            return args.TryGetValue(name, out string value) && value != null ? value : throw Fail(PlayFabErrorCode.InvalidParams, "Missing argument " + name);
        }

        static string Json(string key, int value)
        {
            return "{\"" + key + "\":" + value + "}";
        }

        // Results are JSON text, as the callers parse FunctionResult.ToString().
        object Run(PlayFabAccount me, string function, IDictionary<string, string> args)
        {
            int version = Version;
            switch (function)
            {
                case "SaveData":
                    me.Data["Cookie"] = Arg(args, "SaveData");
                    return null;
                case "AdWatched":
                    return null;
                case "CheatDetected":
                    Arg(args, "CheatType");
                    me.Banned = true;
                    return null;
                case "RegisterForEvent":
                    me.EventStat = Arg(args, "statToChange");
                    me.EventVersion = version;
                    me.Stats[(me.EventStat, version)] = 0;
                    Settle(me);
                    return Json("LeaderboardVersion", version);
                case "RewardHalloweenCandy":
                    string stat = Arg(args, "statToChange");
                    Arg(args, "enemyType");
                    if (!int.TryParse(Arg(args, "rewardCount"), out int count) || count < 0)
                    {
                        throw Fail(PlayFabErrorCode.InvalidParams, "Invalid rewardCount");
                    }
                    if (stat != me.EventStat || me.EventVersion != version)
                    {
                        return "{}";
                    }
                    return Json("Data", me.Stats[(stat, version)] += count);
                case "ClaimEventRewards":
                    if (me.EventVersion < 0 || me.EventVersion >= version || me.ClaimedVersion == me.EventVersion)
                    {
                        return Json("Crystals", 0);
                    }
                    me.ClaimedVersion = me.EventVersion;
                    return Json("Crystals", Standing(me).Crystals);
                default:
                    throw Fail(PlayFabErrorCode.CloudScriptNotFound, "Cloud script function not found: " + function);
            }
        }

        // The player's place on the event leaderboard they registered for, with the tier reward from title data
        // "EventTierRewards" ([{"minRank":1,"maxRank":3,"Crystals":500}, ...]) or else "EventParticipationReward".
        (int Rank, int Tier, int Crystals) Standing(PlayFabAccount account)
        {
            int rank = Ranked(account.EventStat, account.EventVersion).IndexOf(account) + 1;
            if (titleData.TryGetValue("EventTierRewards", out string tiers))
            {
                int tier = 0;
                foreach (JsonElement t in JsonDocument.Parse(tiers).RootElement.EnumerateArray())
                {
                    tier++;
                    if (rank >= t.GetProperty("minRank").GetInt32() && rank <= t.GetProperty("maxRank").GetInt32())
                    {
                        return (rank, tier, t.GetProperty("Crystals").GetInt32());
                    }
                }
            }
            return (rank, -1, titleData.TryGetValue("EventParticipationReward", out string reward) && int.TryParse(reward, out int crystals) ? crystals : 0);
        }

        // "HalloweenEvent" user data: the version registered for, and once that day's board closed, the rank and tier reached.
        void Settle(PlayFabAccount account)
        {
            if (account.EventVersion < 0)
            {
                return;
            }
            (int rank, int tier, int _) = account.EventVersion < Version ? Standing(account) : (0, -1, 0);
            account.Data["HalloweenEvent"] = JsonSerializer.Serialize(new { LeaderboardVersion = account.EventVersion, Rank = rank, Tier = tier });
        }

        #endregion
    }
}
