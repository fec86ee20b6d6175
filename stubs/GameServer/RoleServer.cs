// Stand-in for the game's TCP server: the roles kept by channel_uid and the handlers of the client's actions.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// One role: its tables as the client's update sent them, and its times (unix seconds)
    /// </summary>
    public class Role
    {
        [JsonProperty("create_time")]
        public long CreateTime;

        /// <summary>Time of the last update, 0 before the first</summary>
        [JsonProperty("last_update")]
        public long LastUpdate;

        [JsonProperty("tables")]
        public JObject Tables = new JObject();

        /// <summary>The role's last rank game: {state (1 running, 2 over, 0 claimed), start_time, round_group, max_round}</summary>
        [JsonProperty("rank_game")]
        public JObject RankGame;

        /// <summary>Mailbox as get_mail gives it (made at the role's first get_mail)</summary>
        [JsonProperty("mail")]
        public JArray Mail;

        /// <summary>Guard transcript stamina: {power, buy_power_count, power_time (start of the refill under way)}</summary>
        [JsonProperty("transcript_power")]
        public JObject TranscriptPower;

        /// <summary>End of the role's month card (unix seconds), 0 when it never had one</summary>
        [JsonProperty("month_card_end")]
        public long MonthCardEnd;

        /// <summary>Daily sign-up: {signup_day (days claimed this week), week_day, last_day (unix days: the week's first claim, the last claim)}</summary>
        [JsonProperty("signup")]
        public JObject SignUp;

        /// <summary>End of each aux skill's cool-down by its id (unix seconds), from use_skill</summary>
        [JsonProperty("skill_cd")]
        public JObject SkillCd;

        /// <summary>The day (unix days) when the reincarnations left were last given, 0 before</summary>
        [JsonProperty("reincarn_day")]
        public long ReincarnDay;

        /// <summary>Seconds online on the day OnlineDay (unix days), as the role's updates count them</summary>
        [JsonProperty("online_time")]
        public long OnlineTime;

        [JsonProperty("online_day")]
        public long OnlineDay;

        /// <summary>The hook that runs: {start (round), arrive (round), time (seconds), start_time}, null when none runs</summary>
        [JsonProperty("hook")]
        public JObject Hook;
    }

    /// <summary>
    /// Keeps the roles (in memory and in the optional roles file) and answers each request by its action
    /// </summary>
    public class RoleServer
    {
        private readonly object sync = new object();
        private readonly string rolesPath;
        private readonly Dictionary<string, Role> roles = new Dictionary<string, Role>();
        private readonly Dictionary<string, Func<Connection, JToken, JToken>> handlers;

        /// <summary>Connected clients, each with its uid once logged in</summary>
        public readonly List<Connection> Connections = new List<Connection>();

        public RoleServer(string rolesPath)
        {
            this.rolesPath = rolesPath;
            if (rolesPath != null && File.Exists(rolesPath))
            {
                roles = JsonConvert.DeserializeObject<Dictionary<string, Role>>(File.ReadAllText(rolesPath),
                    new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            }
            handlers = new Dictionary<string, Func<Connection, JToken, JToken>>
            {
                { "init", OnInit },
                { "update", OnUpdate },
                { "offline_reward", OnOfflineReward },
                { "rank", OnRank },
                { "player_info", OnPlayerInfo },
                { "get_game_rank", OnGetGameRank },
                { "start_game_rank", OnStartGameRank },
                { "get_game_rank_award", OnGetGameRankAward },
                { "get_mail", OnGetMail },
                { "set_mail_dispose_state", OnSetMailDisposeState },
                { "set_mail_award_state", OnSetMailAwardState },
                { "set_mail_all_state", OnSetMailAllState },
                { "chat", OnChat },
                { "chat_broadcast", OnChatBroadcast },
                { "change_transcript_power", OnChangeTranscriptPower },
                { "buy_month_card", OnBuyMonthCard },
                { "signup", OnSignUp },
                { "use_skill", OnUseSkill },
                { "reset_skill_cd", OnResetSkillCd },
                { "reincarn", OnReincarn },
                { "start_hook", OnStartHook },
                { "complete_hook", OnCompleteHook },
                { "get_altar_plunder_data", OnGetAltarPlunderData },
                { "get_altar_plunder_result", OnGetAltarPlunderResult },
            };
        }

        public void Connect(Connection connection)
        {
            lock (sync)
            {
                Connections.Add(connection);
            }
        }

        public void Disconnect(Connection connection)
        {
            lock (sync)
            {
                Connections.Remove(connection);
            }
        }

        /// <summary>
        /// Runs the handler of {"type":"role","message":{"action":A,"time":T,"data":D}} and sends its reply under the same action
        /// </summary>
        public void Handle(Connection connection, JToken request)
        {
            string action = (string)request.SelectToken("message.action") ?? string.Empty;
            JToken data = request.SelectToken("message.data");
            JToken reply;
            lock (sync)
            {
                Func<Connection, JToken, JToken> handler;
                if (!handlers.TryGetValue(action, out handler))
                {
                    Console.WriteLine("unknown action " + action + " " + (connection.Uid ?? "-"));
                    return;
                }
                reply = handler(connection, data);
                Console.WriteLine(action + " " + (connection.Uid ?? "-"));
            }
            if (reply != null)
            {
                connection.Send(action, reply);
            }
        }

        /// <summary>
        /// Sends the action with its data to every logged-in connection but the one given (null: to all)
        /// </summary>
        public void Push(string action, JToken data, Connection except)
        {
            Connection[] targets;
            lock (sync)
            {
                targets = Connections.FindAll(c => c != except && c.Uid != null).ToArray();
            }
            foreach (Connection target in targets)
            {
                target.Send(action, data);
            }
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>Today in unix days (UTC)</summary>
        private static long Today()
        {
            return Now() / 86400;
        }

        private void Save()
        {
            if (rolesPath != null)
            {
                // written aside, then put in its place at once: a server stopped while saving leaves the file whole
                string written = rolesPath + ".new";
                File.WriteAllText(written, JsonConvert.SerializeObject(roles, Formatting.Indented));
                if (File.Exists(rolesPath))
                {
                    File.Replace(written, rolesPath, null);
                }
                else
                {
                    File.Move(written, rolesPath);
                }
            }
        }

        /// <summary>
        /// Role of the connection, null (and a log line) before init
        /// </summary>
        private Role RoleOf(Connection connection)
        {
            Role role;
            if (connection.Uid != null && roles.TryGetValue(connection.Uid, out role))
            {
                return role;
            }
            Console.WriteLine("no role: init first");
            return null;
        }

        /// <summary>
        /// init {channel_uid, ...}: the role's stored tables, user_create_time and channel_user_id; a new uid gets a role at round 1
        /// </summary>
        private JToken OnInit(Connection connection, JToken data)
        {
            string uid = (string)data?["channel_uid"] ?? string.Empty;
            connection.Uid = uid;
            Role role;
            long now = Now();
            if (roles.TryGetValue(uid, out role))
            {
                connection.OfflineSeconds = now - (role.LastUpdate > 0 ? role.LastUpdate : role.CreateTime);
            }
            else
            {
                role = new Role { CreateTime = now };
                role.Tables["role"] = new JObject { ["id"] = roles.Count + 1, ["round_id"] = 1, ["nick_name"] = uid };
                // the tap skill (data/skill_list's InitiativeSkill) at level 1
                role.Tables["skill"] = new JArray { new JObject { ["sid"] = 2001, ["lv"] = 1 } };
                roles[uid] = role;
                connection.OfflineSeconds = 0;
                Save();
            }
            GiveDayReincarns(role);
            JObject reply = (JObject)role.Tables.DeepClone();
            AddSkillCd(role, reply);
            reply["user_create_time"] = role.CreateTime;
            reply["channel_user_id"] = uid;
            reply["guard_transcript"] = TranscriptPowerReply(role, 0);
            reply["signup"] = SignUpReply(role);
            if (role.MonthCardEnd > 0 && reply["role"] is JObject roleTable)
            {
                roleTable["month_card_over_time"] = Math.Max(0, role.MonthCardEnd - now);
            }
            AddHook(role, reply);
            return reply;
        }

        /// <summary>Reincarnations that a role may make a day</summary>
        private const int DayReincarns = 3;

        /// <summary>
        /// At the role's first init of a day, its reincarnations left today (role's day_reincarn_count) are DayReincarns
        /// </summary>
        private void GiveDayReincarns(Role role)
        {
            long today = Today();
            if (role.ReincarnDay != today && role.Tables["role"] is JObject table)
            {
                table["day_reincarn_count"] = DayReincarns;
                role.ReincarnDay = today;
                Save();
            }
        }

        /// <summary>
        /// Each skill of the init reply's skill table with the whole seconds left of its cool-down (remain_cd_time)
        /// </summary>
        private static void AddSkillCd(Role role, JObject reply)
        {
            if (role.SkillCd != null && reply["skill"] is JArray skills)
            {
                foreach (JObject skill in skills.OfType<JObject>())
                {
                    long end = (long?)role.SkillCd[skill["sid"]?.ToString() ?? string.Empty] ?? 0;
                    skill["remain_cd_time"] = Math.Max(0, end - Now());
                }
            }
        }

        /// <summary>
        /// use_skill {uid, sid, cd_time (seconds)}: the skill cools down for cd_time from now; empty data
        /// </summary>
        private JToken OnUseSkill(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            string sid = data?["sid"]?.ToString() ?? string.Empty;
            (role.SkillCd ?? (role.SkillCd = new JObject()))[sid] = Now() + (long)Math.Ceiling((double?)data?["cd_time"] ?? 0);
            Save();
            return new JObject();
        }

        /// <summary>
        /// reset_skill_cd {uid}: no skill cools down any more; empty data
        /// </summary>
        private JToken OnResetSkillCd(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            role.SkillCd = null;
            Save();
            return new JObject();
        }

        /// <summary>
        /// reincarn {uid}: one reincarnation more (role's reincarn) and one fewer left today (day_reincarn_count);
        /// {reincarn, day_reincarn_count}, none when no reincarnation is left today
        /// </summary>
        private JToken OnReincarn(Connection connection, JToken data)
        {
            JObject table = RoleOf(connection)?.Tables["role"] as JObject;
            int left = (int?)table?["day_reincarn_count"] ?? 0;
            if (left <= 0)
            {
                Console.WriteLine("no reincarnation left today");
                return null;
            }
            table["reincarn"] = ((int?)table["reincarn"] ?? 0) + 1;
            table["day_reincarn_count"] = left - 1;
            Save();
            return new JObject { ["reincarn"] = table["reincarn"], ["day_reincarn_count"] = table["day_reincarn_count"] };
        }

        /// <summary>
        /// update {role, equip, maid, ...}: stores each table (replacing it), answers empty data
        /// </summary>
        private JToken OnUpdate(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            if (data is JObject tables)
            {
                foreach (JProperty table in tables.Properties())
                {
                    role.Tables[table.Name] = table.Value.DeepClone();
                }
            }
            TrackRankGame(role);
            TrackOnlineTime(connection, role);
            role.LastUpdate = Now();
            Save();
            return new JObject();
        }

        /// <summary>Online seconds a day from which the fight earns less, with its drop ratio (%), the longest first</summary>
        private static readonly int[][] OnlineLimits = { new[] { 5 * 3600, 0 }, new[] { 3 * 3600, 50 } };

        /// <summary>
        /// The role's online time today grows by the time since the connection's last update; once it has passed a limit
        /// of OnlineLimits, the connection gets the push role_limit {limit_online_time (s), limit_ratio (%)}, once a limit
        /// </summary>
        private static void TrackOnlineTime(Connection connection, Role role)
        {
            long now = Now();
            if (role.OnlineDay != Today())
            {
                role.OnlineDay = Today();
                role.OnlineTime = 0;
            }
            if (connection.LastSeen > 0)
            {
                role.OnlineTime += now - connection.LastSeen;
            }
            connection.LastSeen = now;
            foreach (int[] limit in OnlineLimits)
            {
                if (role.OnlineTime >= limit[0])
                {
                    if (connection.LimitRatio != limit[1])
                    {
                        connection.LimitRatio = limit[1];
                        connection.Send("role_limit", new JObject { ["limit_online_time"] = role.OnlineTime, ["limit_ratio"] = limit[1] });
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// offline_reward {atk, monster_total_blood, monster_total_price}: kills = atk * offline seconds / blood,
        /// reward = kills * price, as a digit string; the offline time (up to the login) is given once
        /// </summary>
        private JToken OnOfflineReward(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            BigInteger atk, blood, price;
            BigInteger reward = BigInteger.Zero;
            if (BigInteger.TryParse((string)data?["atk"], out atk)
                && BigInteger.TryParse((string)data?["monster_total_blood"], out blood)
                && BigInteger.TryParse((string)data?["monster_total_price"], out price)
                && blood > 0 && connection.OfflineSeconds > 0)
            {
                reward = atk * connection.OfflineSeconds / blood * price;
            }
            connection.OfflineSeconds = 0;
            return new JObject { ["offline_reward"] = reward.ToString() };
        }

        /// <summary>Guard transcript stamina, as data/gard_list's GardTranscript gives it: the most that refills, a challenge's cost</summary>
        private const int MaxPower = 80;
        private const int ConsumePower = 10;

        /// <summary>Seconds for one point of stamina to refill</summary>
        private const int PowerRefillSeconds = 360;

        /// <summary>
        /// The role's stamina as it stands now (full at first): a point more each PowerRefillSeconds up to MaxPower, and
        /// {power, remain_time (whole seconds to the next point, 0 when full), buy_power_count, change_type}
        /// </summary>
        private static JObject TranscriptPowerReply(Role role, int changeType)
        {
            long now = Now();
            JObject state = role.TranscriptPower ?? (role.TranscriptPower = new JObject { ["power"] = MaxPower, ["buy_power_count"] = 0, ["power_time"] = now });
            int power = (int)state["power"];
            long since = (long)state["power_time"];
            if (power < MaxPower)
            {
                int points = (int)Math.Min(MaxPower - power, (now - since) / PowerRefillSeconds);
                power += points;
                since += points * PowerRefillSeconds;
            }
            state["power"] = power;
            state["power_time"] = power < MaxPower ? since : now;
            return new JObject
            {
                ["power"] = power, ["remain_time"] = power < MaxPower ? PowerRefillSeconds - (now - since) : 0,
                ["buy_power_count"] = state["buy_power_count"], ["change_type"] = changeType,
            };
        }

        /// <summary>
        /// change_transcript_power {change_type}: 1 a challenge's stamina spent (when there is enough), 2 stamina bought
        /// (the client took the diamonds: MaxPower more, one purchase more), 3 a query; the stamina as it stands after
        /// </summary>
        private JToken OnChangeTranscriptPower(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            int changeType = (int?)data?["change_type"] ?? 3;
            TranscriptPowerReply(role, changeType);
            JObject state = role.TranscriptPower;
            if (changeType == 1 && (int)state["power"] >= ConsumePower)
            {
                state["power"] = (int)state["power"] - ConsumePower;
            }
            else if (changeType == 2)
            {
                state["power"] = (int)state["power"] + MaxPower;
                state["buy_power_count"] = (int)state["buy_power_count"] + 1;
            }
            Save();
            return TranscriptPowerReply(role, changeType);
        }

        /// <summary>
        /// The role's mailbox, made at its first get_mail: a notice (mail_type 3), an award mail (2) and a plain mail (1);
        /// mail_dispose_state and mail_award_state are 1 until handled / claimed, then 2
        /// </summary>
        private static JArray MailOf(Role role)
        {
            if (role.Mail == null)
            {
                role.Mail = new JArray
                {
                    NewMail(1, 3, "Welcome", "Tap the monsters, gather gold and climb the rounds."),
                    NewMail(2, 2, "A gift to start with", "Thank you for playing: here are gold, diamonds, crystals and debris.",
                        NewAward(1, 1, "5000"), NewAward(2, 2, "100"), NewAward(3, 3, "20"), NewAward(4, 5, "3")),
                    NewMail(3, 1, "Server news", "The server is up. Have fun!"),
                };
            }
            return role.Mail;
        }

        private static JObject NewMail(int id, int type, string title, string info, params JObject[] awards)
        {
            return new JObject
            {
                ["mail_id"] = id, ["mail_type"] = type, ["mail_title"] = title, ["mail_info"] = info,
                ["mail_dispose_state"] = 1, ["mail_award_state"] = 1, ["mail_award"] = new JArray(awards),
            };
        }

        private static JObject NewAward(int id, int type, string count)
        {
            return new JObject { ["id"] = id, ["mail_award_type"] = type, ["mail_award_count"] = count };
        }

        /// <summary>
        /// The role's mail (not a notice) named by data's mail_id, null (and a log line) if none
        /// </summary>
        private static JObject MailById(Role role, JToken data)
        {
            int id = (int?)data?["mail_id"] ?? 0;
            foreach (JObject mail in MailOf(role))
            {
                if ((int)mail["mail_id"] == id && (int)mail["mail_type"] != 3)
                {
                    return mail;
                }
            }
            Console.WriteLine("no mail " + id);
            return null;
        }

        /// <summary>
        /// The mail's awards as the claim replies give them ({id, mail_id, mail_award_type, mail_award_count}), marking
        /// them claimed; none when claimed before
        /// </summary>
        private static JArray ClaimAwards(JObject mail)
        {
            JArray awards = new JArray();
            if ((int)mail["mail_award_state"] != 2)
            {
                foreach (JToken award in mail["mail_award"])
                {
                    awards.Add(new JObject
                    {
                        ["id"] = award["id"], ["mail_id"] = mail["mail_id"],
                        ["mail_award_type"] = award["mail_award_type"], ["mail_award_count"] = award["mail_award_count"],
                    });
                }
                mail["mail_award_state"] = 2;
            }
            return awards;
        }

        /// <summary>
        /// get_mail {uid}: {mail:[{mail_id, mail_type, mail_title, mail_info, mail_dispose_state, mail_award_state, mail_award}]}
        /// </summary>
        private JToken OnGetMail(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            JArray mail = MailOf(role);
            Save();
            return new JObject { ["mail"] = mail.DeepClone() };
        }

        /// <summary>
        /// set_mail_dispose_state {uid, mail_id}: the mail is handled; {mail_id, dispose_state:2}
        /// </summary>
        private JToken OnSetMailDisposeState(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            JObject mail = role == null ? null : MailById(role, data);
            if (mail == null)
            {
                return null;
            }
            mail["mail_dispose_state"] = 2;
            Save();
            return new JObject { ["mail_id"] = mail["mail_id"], ["dispose_state"] = 2 };
        }

        /// <summary>
        /// set_mail_award_state {uid, mail_id}: the mail's awards are claimed, once; {mail_id, mail_award_state:2, mail_award:[...]}
        /// </summary>
        private JToken OnSetMailAwardState(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            JObject mail = role == null ? null : MailById(role, data);
            if (mail == null)
            {
                return null;
            }
            JArray awards = ClaimAwards(mail);
            Save();
            return new JObject { ["mail_id"] = mail["mail_id"], ["mail_award_state"] = 2, ["mail_award"] = awards };
        }

        /// <summary>
        /// set_mail_all_state {uid}: every mail handled and every award not yet claimed claimed; {received: 1 when
        /// there are awards else 0, mail_award:[...]}
        /// </summary>
        private JToken OnSetMailAllState(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            JArray awards = new JArray();
            foreach (JObject mail in MailOf(role))
            {
                if ((int)mail["mail_type"] != 3)
                {
                    mail["mail_dispose_state"] = 2;
                    foreach (JToken award in ClaimAwards(mail))
                    {
                        awards.Add(award);
                    }
                }
            }
            Save();
            return new JObject { ["received"] = awards.Count > 0 ? 1 : 0, ["mail_award"] = awards };
        }

        /// <summary>The rank game opens at this round (below it the client covers its list)</summary>
        private const int RankGameOpenRound = 100;

        /// <summary>How long a rank game runs, in seconds</summary>
        private const int RankGameSeconds = 300;

        /// <summary>Rank game groups: roles by their highest round, 500 rounds a group</summary>
        private const int RankGameGroupRounds = 500;

        /// <summary>
        /// The highest round that a role has reached: its round, or the one after the last round that it passed
        /// </summary>
        private static int MaxRoundOf(Role role)
        {
            return Math.Max((int?)role.Tables["role"]?["round_id"] ?? 0, ((int?)role.Tables["statistics"]?["pass_round_id"] ?? 0) + 1);
        }

        private static JObject RankRow(string uid, Role role, int rank, int maxRound)
        {
            return new JObject { ["uid"] = uid, ["nick_name"] = (string)role.Tables["role"]?["nick_name"] ?? uid, ["rank"] = rank, ["max_round"] = maxRound };
        }

        /// <summary>
        /// Rows asked for (count), 100 when not said
        /// </summary>
        private static int CountOf(JToken data)
        {
            return (int?)data?["count"] ?? 100;
        }

        /// <summary>
        /// rank {uid, count}: every role by its highest round (ties by uid); the first count of them as rank_list, and the
        /// connection's own row as my_rank
        /// </summary>
        private JToken OnRank(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            List<string> order = roles.Keys.OrderByDescending(uid => MaxRoundOf(roles[uid])).ThenBy(uid => uid, StringComparer.Ordinal).ToList();
            JArray list = new JArray();
            foreach (string uid in order.Take(CountOf(data)))
            {
                list.Add(RankRow(uid, roles[uid], list.Count + 1, MaxRoundOf(roles[uid])));
            }
            return new JObject { ["my_rank"] = RankRow(connection.Uid, role, order.IndexOf(connection.Uid) + 1, MaxRoundOf(role)), ["rank_list"] = list };
        }

        /// <summary>
        /// player_info {uid}: that role's name, highest round and attack
        /// </summary>
        private JToken OnPlayerInfo(Connection connection, JToken data)
        {
            string uid = (string)data?["uid"] ?? string.Empty;
            Role role;
            if (!roles.TryGetValue(uid, out role))
            {
                Console.WriteLine("no role " + uid);
                return null;
            }
            JObject info = RankRow(uid, role, 0, MaxRoundOf(role));
            info.Remove("rank");
            info["atk"] = (string)role.Tables["role"]?["atk"] ?? "0";
            return info;
        }

        /// <summary>
        /// The role's rank game as it stands now: a running game that has had its time is over (state 2)
        /// </summary>
        private static JObject RankGameOf(Role role)
        {
            JObject game = role.RankGame;
            if (game != null && (int)game["state"] == 1 && Now() >= (long)game["start_time"] + RankGameSeconds)
            {
                game["state"] = 2;
            }
            return game;
        }

        /// <summary>
        /// While the role's rank game runs, the highest round that its updates bring is the game's score
        /// </summary>
        private static void TrackRankGame(Role role)
        {
            JObject game = RankGameOf(role);
            if (game != null && (int)game["state"] == 1)
            {
                game["max_round"] = Math.Max((int)game["max_round"], (int?)role.Tables["role"]?["round_id"] ?? 0);
            }
        }

        /// <summary>
        /// The group that the role would play in: the round that its group goes up to
        /// </summary>
        private static int GroupOf(Role role)
        {
            return (MaxRoundOf(role) / RankGameGroupRounds + 1) * RankGameGroupRounds;
        }

        /// <summary>
        /// The rank game as the client reads it: the role's group (that of its game while it runs or waits to be claimed,
        /// else the one it would play in), its state, the games of that group by the rounds reached in them (the first count),
        /// the role's own row, and while its game is over its awards by its rank: diamonds 50, 30, 20, then 10, and a fifth as
        /// many power crystals
        /// </summary>
        private JObject RankGameReply(Connection connection, Role role, JToken data)
        {
            JObject game = RankGameOf(role);
            int state = game != null ? (int)game["state"] : 0;
            int group = state != 0 ? (int)game["round_group"] : GroupOf(role);
            List<string> order = roles.Keys.Where(uid => RankGameOf(roles[uid]) != null && (int)roles[uid].RankGame["round_group"] == group)
                .OrderByDescending(uid => (int)roles[uid].RankGame["max_round"]).ThenBy(uid => uid, StringComparer.Ordinal).ToList();
            JArray list = new JArray();
            foreach (string uid in order.Take(CountOf(data)))
            {
                list.Add(RankRow(uid, roles[uid], list.Count + 1, (int)roles[uid].RankGame["max_round"]));
            }
            int rank = order.IndexOf(connection.Uid) + 1;
            JArray award = new JArray();
            if (state == 2)
            {
                int diamond = rank == 1 ? 50 : rank == 2 ? 30 : rank == 3 ? 20 : 10;
                award.Add(new JObject { ["type"] = "diamond", ["count"] = diamond });
                award.Add(new JObject { ["type"] = "power_crystal", ["count"] = diamond / 5 });
            }
            return new JObject
            {
                ["round_group"] = group, ["game_rank_state"] = state,
                ["my_rank"] = RankRow(connection.Uid, role, rank, rank > 0 ? (int)game["max_round"] : 0),
                ["rank_list"] = list, ["award"] = award,
            };
        }

        /// <summary>
        /// get_game_rank {uid, count}: the rank game as it stands
        /// </summary>
        private JToken OnGetGameRank(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            return role == null ? null : RankGameReply(connection, role, data);
        }

        /// <summary>
        /// start_game_rank {uid, count}: from round 100 on, with no game running or waiting to be claimed, a game of the
        /// role's group starts (state 1, no round reached yet); then the rank game as it stands
        /// </summary>
        private JToken OnStartGameRank(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            JObject game = RankGameOf(role);
            if ((game == null || (int)game["state"] == 0) && MaxRoundOf(role) >= RankGameOpenRound)
            {
                role.RankGame = new JObject { ["state"] = 1, ["start_time"] = Now(), ["round_group"] = GroupOf(role), ["max_round"] = 0 };
                Save();
            }
            return RankGameReply(connection, role, data);
        }

        /// <summary>
        /// get_game_rank_award {uid, count}: a game that is over gives its awards once (the client adds the award list of the
        /// reply before): it becomes claimed (state 0, its result staying in its group's list); then the rank game as it stands
        /// </summary>
        private JToken OnGetGameRankAward(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            JObject game = RankGameOf(role);
            if (game != null && (int)game["state"] == 2)
            {
                game["state"] = 0;
                Save();
            }
            return RankGameReply(connection, role, data);
        }

        /// <summary>
        /// chat {uid, nick_name, msg}: the line goes back to the sender under chat and to the other roles as on_chat
        /// </summary>
        private JToken OnChat(Connection connection, JToken data)
        {
            JObject line = ChatLine(connection, data);
            if (line != null)
            {
                Push("on_chat", line, connection);
            }
            return line;
        }

        /// <summary>
        /// chat_broadcast {uid, nick_name, msg}: the horn, pushed as chat_broadcast to every role (the sender's is its reply)
        /// </summary>
        private JToken OnChatBroadcast(Connection connection, JToken data)
        {
            JObject line = ChatLine(connection, data);
            if (line != null)
            {
                Push("chat_broadcast", line, connection);
            }
            return line;
        }

        /// <summary>
        /// {uid, nick_name, msg, max_round}: the sender's uid and highest round (as the rank list counts it, for its title), null before init
        /// </summary>
        private JObject ChatLine(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            return new JObject
            {
                ["uid"] = connection.Uid,
                ["nick_name"] = (string)data?["nick_name"] ?? (string)role.Tables["role"]?["nick_name"],
                ["msg"] = (string)data?["msg"] ?? string.Empty,
                ["max_round"] = MaxRoundOf(role),
            };
        }

        /// <summary>
        /// buy_month_card {uid, month_card_valid_time}: the card runs that many seconds (30 days when not said) more, from its
        /// end or from now when it has run out; {month_card_over_time: seconds left}
        /// </summary>
        private JToken OnBuyMonthCard(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            long now = Now();
            role.MonthCardEnd = Math.Max(role.MonthCardEnd, now) + ((long?)data?["month_card_valid_time"] ?? 2592000);
            Save();
            return new JObject { ["month_card_over_time"] = role.MonthCardEnd - now };
        }

        /// <summary>Days of a sign-up week (data/signup_reward_list's days)</summary>
        private const int SignUpWeekDays = 7;

        /// <summary>
        /// The role's sign-up as it stands today: a week that has had its days starts again at day 0
        /// </summary>
        private static JObject SignUpOf(Role role)
        {
            if (role.SignUp == null)
            {
                role.SignUp = new JObject { ["signup_day"] = 0, ["week_day"] = 0, ["last_day"] = 0 };
            }
            if (Today() >= (long)role.SignUp["week_day"] + SignUpWeekDays)
            {
                role.SignUp["signup_day"] = 0;
            }
            return role.SignUp;
        }

        /// <summary>
        /// {signup_day, is_can_signup}: today can be claimed (1) when it was not and the week has days left
        /// </summary>
        private static JObject SignUpReply(Role role)
        {
            JObject signUp = SignUpOf(role);
            bool can = (long)signUp["last_day"] != Today() && (int)signUp["signup_day"] < SignUpWeekDays;
            return new JObject { ["signup_day"] = signUp["signup_day"], ["is_can_signup"] = can ? 1 : 0 };
        }

        /// <summary>
        /// signup {}: today's claim, once a day: the sign-up day goes on by one (the first of a week starts it); the sign-up
        /// as init gives it
        /// </summary>
        private JToken OnSignUp(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            if ((int)SignUpReply(role)["is_can_signup"] == 1)
            {
                JObject signUp = role.SignUp;
                if ((int)signUp["signup_day"] == 0)
                {
                    signUp["week_day"] = Today();
                }
                signUp["signup_day"] = (int)signUp["signup_day"] + 1;
                signUp["last_day"] = Today();
                Save();
            }
            return SignUpReply(role);
        }

        /// <summary>Seconds that the hook takes a round</summary>
        private const int HookRoundSeconds = 10;

        /// <summary>
        /// The round that the running hook has reached by now (its arrival round once its time is over)
        /// </summary>
        private static int HookRoundOf(JObject hook)
        {
            int start = (int)hook["start"], arrive = (int)hook["arrive"], time = (int)hook["time"];
            long elapsed = Now() - (long)hook["start_time"];
            return time <= 0 || elapsed >= time ? arrive : start + (int)(elapsed * (arrive - start) / time);
        }

        /// <summary>
        /// While a hook runs, the init reply's role table holds it as it stands now: game state 1 (hook), its rounds,
        /// its whole time, the seconds left and the round reached
        /// </summary>
        private static void AddHook(Role role, JObject reply)
        {
            if (role.Hook != null && reply["role"] is JObject table)
            {
                table["game_state"] = 1;
                table["start_hook_id"] = role.Hook["start"];
                table["hook_arrive_id"] = role.Hook["arrive"];
                table["hook_consume_time"] = role.Hook["time"];
                table["hook_remain_time"] = Math.Max(0, (long)role.Hook["start_time"] + (int)role.Hook["time"] - Now());
                table["current_hook_id"] = HookRoundOf(role.Hook);
            }
        }

        /// <summary>
        /// start_hook: a hook from the role's round to its hook_arrive_id, HookRoundSeconds a round, kept in the role;
        /// {hook_start_round_id, hook_around_round_id, hook_consume_time}; none while one runs or when the role's round is past its arrival
        /// </summary>
        private JToken OnStartHook(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null)
            {
                return null;
            }
            int start = Math.Max(1, (int?)role.Tables["role"]?["round_id"] ?? 1);
            int arrive = (int?)role.Tables["role"]?["hook_arrive_id"] ?? 0;
            if (role.Hook != null || arrive < start)
            {
                Console.WriteLine("no hook: one runs or round " + start + " is past " + arrive);
                return null;
            }
            role.Hook = new JObject { ["start"] = start, ["arrive"] = arrive, ["time"] = (arrive - start) * HookRoundSeconds, ["start_time"] = Now() };
            Save();
            return new JObject { ["hook_start_round_id"] = start, ["hook_around_round_id"] = arrive, ["hook_consume_time"] = role.Hook["time"] };
        }

        /// <summary>
        /// complete_hook {complete_state: 0 stopped by hand, 1 ran to its end, 2 finished at once}: the running hook ends, once;
        /// {hook_current_round_id}: the round reached by now when stopped by hand, else its arrival round
        /// </summary>
        private JToken OnCompleteHook(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            if (role == null || role.Hook == null)
            {
                Console.WriteLine("no hook runs");
                return null;
            }
            int round = ((int?)data?["complete_state"] ?? 0) == 0 ? HookRoundOf(role.Hook) : (int)role.Hook["arrive"];
            role.Hook = null;
            if (role.Tables["role"] is JObject table)
            {
                table["game_state"] = 0;
                table["round_id"] = round;
            }
            Save();
            return new JObject { ["hook_current_round_id"] = round };
        }

        /// <summary>
        /// The role's crystal altar (type 1) as its updates keep it in altar_info, null when it has none
        /// </summary>
        private static JObject AltarOf(Role role)
        {
            return (role.Tables["altar_info"] as JArray)?.OfType<JObject>().FirstOrDefault(a => ((int?)a["type"] ?? 1) == 1);
        }

        /// <summary>
        /// get_altar_plunder_data {type, altar_attack}: {enemy_array}, the other roles that have an altar, each with its
        /// number among the roles (enemy_id), name, altar attack, energy and defending lineup (guard lineup 1)
        /// </summary>
        private JToken OnGetAltarPlunderData(Connection connection, JToken data)
        {
            var enemies = new JArray();
            List<string> uids = roles.Keys.ToList();
            for (int i = 0; i < uids.Count; i++)
            {
                JObject altar = AltarOf(roles[uids[i]]);
                if (uids[i] == connection.Uid || altar == null)
                {
                    continue;
                }
                JToken lineup = (roles[uids[i]].Tables["guard"]?["guard_cast_ids"] as JArray)?.FirstOrDefault(c => (int?)c["type"] == 1);
                enemies.Add(new JObject
                {
                    ["enemy_id"] = i,
                    ["enemy_name"] = (string)roles[uids[i]].Tables["role"]?["nick_name"] ?? uids[i],
                    ["altar_attack"] = (int?)altar["altar_attack"] ?? 0,
                    ["energy_point"] = (string)altar["energy_point"] ?? "0",
                    ["defend_array"] = lineup?["cast_ids"] ?? new JArray(),
                });
            }
            return new JObject { ["enemy_array"] = enemies };
        }

        /// <summary>
        /// get_altar_plunder_result {enemy_id}: {result (1 win: the role's altar attack above the enemy's, else 0),
        /// plunder_number (on a win half the enemy's energy, taken from it), enemy_name}
        /// </summary>
        private JToken OnGetAltarPlunderResult(Connection connection, JToken data)
        {
            Role role = RoleOf(connection);
            int id = (int?)data?["enemy_id"] ?? -1;
            if (role == null || id < 0 || id >= roles.Count)
            {
                Console.WriteLine("no enemy " + id);
                return null;
            }
            Role enemy = roles.Values.ElementAt(id);
            JObject altar = AltarOf(enemy);
            JObject own = AltarOf(role);
            bool win = altar != null && own != null && ((int?)own["altar_attack"] ?? 0) > ((int?)altar["altar_attack"] ?? 0);
            BigInteger plunder = BigInteger.Zero;
            if (win)
            {
                BigInteger energy = BigInteger.Parse((string)altar["energy_point"] ?? "0");
                plunder = energy / 2;
                altar["energy_point"] = (energy - plunder).ToString();
                Save();
            }
            string name = (string)enemy.Tables["role"]?["nick_name"] ?? roles.Keys.ElementAt(id);
            return new JObject { ["result"] = win ? 1 : 0, ["plunder_number"] = plunder.ToString(), ["enemy_name"] = name };
        }
    }
}
