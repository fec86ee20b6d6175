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

        private void Save()
        {
            if (rolesPath != null)
            {
                File.WriteAllText(rolesPath, JsonConvert.SerializeObject(roles, Formatting.Indented));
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
                role.Tables["role"] = new JObject { ["round_id"] = 1, ["nick_name"] = uid };
                // the tap skill (data/skill_list's InitiativeSkill) at level 1
                role.Tables["skill"] = new JArray { new JObject { ["sid"] = 2001, ["lv"] = 1 } };
                roles[uid] = role;
                connection.OfflineSeconds = 0;
                Save();
            }
            JObject reply = (JObject)role.Tables.DeepClone();
            reply["user_create_time"] = role.CreateTime;
            reply["channel_user_id"] = uid;
            return reply;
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
            role.LastUpdate = Now();
            Save();
            return new JObject();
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
    }
}
