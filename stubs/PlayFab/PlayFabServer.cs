// Stand-in for the game's PlayFab title (the server): accounts and logins, user data, daily statistics and their leaderboards, title data, coupons, the clock and the game's cloud-script functions; its accounts and the time its clock reached last across starts in one file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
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
        public string Id, DisplayName, AvatarUrl, Username, Email, EventStat;
        public bool Banned;
        public int EventVersion = -1, ClaimedVersion = -1;
        public Dictionary<string, string> Data = new Dictionary<string, string>();
        // A statistic's value a leaderboard version, keyed "name/version".
        public Dictionary<string, int> Stats = new Dictionary<string, int>();
        // The coupon codes redeemed, and the items granted and not yet consumed (instance id -> item id).
        public HashSet<string> Coupons = new HashSet<string>();
        public Dictionary<string, string> Items = new Dictionary<string, string>();
        /// <summary>
        /// The events written here stay in memory only and are not saved with the state, so they
        /// are gone at the next start; PlayFab records written player events in the player's
        /// PlayStream.
        /// </summary>
        [JsonIgnore]
        public readonly List<(string Name, Dictionary<string, object> Body)> Events = new List<(string, Dictionary<string, object>)>();
    }

    // What lasts across starts: the accounts, the logins that find them and the time the clock had reached.
    internal sealed class PlayFabState
    {
        public List<PlayFabAccount> Accounts = new List<PlayFabAccount>();
        public Dictionary<string, PlayFabAccount> Logins = new Dictionary<string, PlayFabAccount>();
        public DateTime Clock;
    }

    internal sealed class PlayFabServer
    {
        static readonly JsonSerializerOptions StateJson = new JsonSerializerOptions { IncludeFields = true, ReferenceHandler = ReferenceHandler.Preserve };
        static PlayFabServer current;
        // The real time when this start's unscaled time was 0.
        static DateTime started;

        readonly string file = StateFile;
        readonly DateTime start;
        readonly List<PlayFabAccount> accounts;
        readonly Dictionary<string, PlayFabAccount> logins;
        readonly Dictionary<string, string> titleData = LoadData("TitleData");
        readonly Dictionary<string, string> coupons = LoadData("Coupons");
        internal PlayFabAccount Session;

        internal static PlayFabServer Current
        {
            get { return current ??= new PlayFabServer(); }
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            // The state is written when a start ends: the process exits, or the host starts the game again.
            started = DateTime.UtcNow;
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => current?.Save();
            EngineHooks.Reset += () =>
            {
                current?.Save();
                current = null;
                started = DateTime.UtcNow;
            };
        }

        // The server's own folder (PLAYFAB_DATA_PATH, else server/), apart from the player's save.
        static string StateFile
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("PLAYFAB_DATA_PATH");
                return Path.Combine(Path.GetFullPath(string.IsNullOrEmpty(folder) ? "server" : folder), "playfab.json");
            }
        }

        PlayFabServer()
        {
            PlayFabState state = File.Exists(file) ? JsonSerializer.Deserialize<PlayFabState>(File.ReadAllText(file), StateJson) : new PlayFabState();
            accounts = state.Accounts;
            logins = state.Logins;
            // The clock goes on from the later of the real time at this start and the time it had reached, then
            // follows the game's unscaled time: it never goes back.
            start = state.Clock > started ? state.Clock : started;
        }

        /// <summary>
        /// The state reaches disk only here, at process exit or a reset, so accounts, logins, data
        /// and statistics changed since the last save are lost if the process is killed; PlayFab
        /// stores each change on the server as the call completes.
        /// </summary>
        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(new PlayFabState { Accounts = accounts, Logins = logins, Clock = Now }, StateJson));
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
            get { return (Now.Date - DateTime.UnixEpoch).Days; }
        }

        PlayFabAccount Me
        {
            get { return Session ?? throw Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method"); }
        }

        internal static PlayFabException Fail(PlayFabErrorCode code, string message)
        {
            return new PlayFabException(code, message);
        }

        static Dictionary<string, string> LoadData(string name)
        {
            string text = SceneStandIn.ReadData(name);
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
                // Here an account's id is its creation count as 16 hex digits, so the third
                // account gets 0000000000000003; PlayFab assigns ids that do not follow creation
                // order.
                account = new PlayFabAccount { Id = (accounts.Count + 1).ToString("X16") };
                accounts.Add(account);
                logins[key] = account;
            }
            if (account.Banned)
            {
                throw Fail(PlayFabErrorCode.AccountBanned, "The account making this request is currently banned");
            }
            Session = account;
            // Account info carries only the avatar URL in this stub, while PlayFab's
            // UserAccountInfo also gives the player's id, username and title display name.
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
            // Only an '@' is asked of the email here and the password has no upper length, whereas
            // PlayFab also rejects badly formed addresses and passwords longer than 100
            // characters.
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

        // The coupons of data/Coupons.json (code -> the catalog item it grants), each redeemed once an account.
        internal List<ItemInstance> RedeemCoupon(string code)
        {
            PlayFabAccount me = Me;
            if (!coupons.TryGetValue(code ?? "", out string itemId))
            {
                throw Fail(PlayFabErrorCode.CouponCodeNotFound, "Coupon code not found: " + code);
            }
            if (!me.Coupons.Add(code))
            {
                throw Fail(PlayFabErrorCode.CouponAlreadyRedeemed, "Coupon already redeemed: " + code);
            }
            ItemInstance item = new ItemInstance { ItemId = itemId, ItemInstanceId = me.Coupons.Count.ToString("X16") };
            me.Items[item.ItemInstanceId] = itemId;
            return new List<ItemInstance> { item };
        }

        internal void ConsumeItem(string itemInstanceId)
        {
            // The whole instance goes at once and no consume count is taken, unlike PlayFab's
            // ConsumeItem, which lowers the item's remaining uses by the count asked.
            if (!Me.Items.Remove(itemInstanceId ?? ""))
            {
                throw Fail(PlayFabErrorCode.ItemNotFound, "Item not found: " + itemInstanceId);
            }
        }

        #endregion

        #region Leaderboards

        List<PlayFabAccount> Ranked(string stat, int version)
        {
            return accounts.Where(a => a.Stats.ContainsKey(Stat(stat, version))).OrderByDescending(a => a.Stats[Stat(stat, version)]).ToList();
        }

        static string Stat(string name, int version)
        {
            return name + "/" + version;
        }

        static PlayerLeaderboardEntry Entry(PlayFabAccount account, int position, string stat, int version, PlayerProfileViewConstraints show)
        {
            return new PlayerLeaderboardEntry
            {
                PlayFabId = account.Id,
                DisplayName = account.DisplayName,
                Position = position,
                StatValue = account.Stats.TryGetValue(Stat(stat, version), out int value) ? value : 0,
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
            int version = request.Version ?? Version;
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
            // Only an IDictionary<string, string> is read as the arguments; any other
            // FunctionParameter, such as an anonymous object, counts as empty here and then fails
            // with a missing argument, while PlayFab serializes whatever object is given to JSON
            // for the script.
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
                    me.Stats[Stat(me.EventStat, version)] = 0;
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
                    return Json("Data", me.Stats[Stat(stat, version)] += count);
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
