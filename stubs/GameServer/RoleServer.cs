// Stand-in for the game's TCP server: the roles kept by channel_uid and the handlers of the client's actions.

using System;
using System.Collections.Generic;
using System.IO;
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
    }
}
