// Stand-in for the game's TCP server: listens on 127.0.0.1, speaks the client's line protocol (RC4 + Base64 per line)
// and answers the client's actions from the roles it keeps (see RoleServer.cs). Its RC4 + Base64 is the one of src/RC4Crypt.Class.cs.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Server entry point: GameServer.exe [roles.json] [--port N] [--notice TEXT]
    /// </summary>
    public static class Program
    {
        /// <summary>How often the notice (--notice) goes to every role as the server's broadcast</summary>
        public const int NoticeMilliseconds = 30000;

        private static Timer noticeTimer;

        public static int Main(string[] args)
        {
            int port = 8282;
            string rolesPath = null;
            string notice = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--notice" && i + 1 < args.Length)
                {
                    notice = args[++i];
                }
                else if (rolesPath == null)
                {
                    rolesPath = args[i];
                }
            }
            string settingsPath = FindSettingsFile();
            if (settingsPath != null)
            {
                JToken settings = Wire.ParseJson(File.ReadAllText(settingsPath));
                port = (int)settings["server_list"][0]["port"];
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            RoleServer server = new RoleServer(rolesPath);
            if (notice != null)
            {
                noticeTimer = new Timer(_ => server.Push("broadcast", notice, null), null, NoticeMilliseconds, NoticeMilliseconds);
            }
            while (true)
            {
                Connection connection = new Connection(listener.AcceptTcpClient(), server);
                Thread thread = new Thread(connection.Run);
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// src/Assets/Resources/server_info.json of the repo holding this exe (the folder with Assembly-CSharp.csproj), or null
        /// </summary>
        private static string FindSettingsFile()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "Assembly-CSharp.csproj")))
                {
                    string path = Path.Combine(dir.FullName, "src", "Assets", "Resources", "server_info.json");
                    return File.Exists(path) ? path : null;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The client's framing: a line per message, Base64(RC4(UTF-8 of the JSON)) + '\n'
    /// </summary>
    public static class Wire
    {
        public const string CryptKey = "CRYPT_KEY_PLACEHOLDER";

        public static string Encrypt(string text)
        {
            return Convert.ToBase64String(Rc4(Encoding.UTF8.GetBytes(text), Encoding.UTF8.GetBytes(CryptKey)));
        }

        public static string Decrypt(string line)
        {
            return Encoding.UTF8.GetString(Rc4(Convert.FromBase64String(line), Encoding.UTF8.GetBytes(CryptKey)));
        }

        /// <summary>
        /// Parses JSON keeping strings as they are (no date conversion), so tables go back exactly as received
        /// </summary>
        public static JToken ParseJson(string text)
        {
            return JsonConvert.DeserializeObject<JToken>(text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        private static byte[] Rc4(byte[] data, byte[] key)
        {
            byte[] s = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                s[i] = (byte)i;
            }
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + s[i] + key[i % key.Length]) & 255;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
            }
            byte[] result = new byte[data.Length];
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) & 255;
                j = (j + s[i]) & 255;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
                result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 255]);
            }
            return result;
        }
    }

    /// <summary>
    /// One connected client: reads its lines on its own thread and hands each request to the server
    /// </summary>
    public class Connection
    {
        private readonly TcpClient client;
        private readonly RoleServer server;
        private readonly StreamWriter writer;

        /// <summary>channel_uid of the role that this client logged in as (null before init)</summary>
        public string Uid;

        /// <summary>Offline seconds measured at init, given once by offline_reward</summary>
        public long OfflineSeconds;

        /// <summary>Time of the connection's last update (unix seconds, 0 before the first), for the role's online time</summary>
        public long LastSeen;

        /// <summary>The drop ratio (%) that role_limit last gave this connection</summary>
        public int LimitRatio = 100;

        public Connection(TcpClient client, RoleServer server)
        {
            this.client = client;
            this.server = server;
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
        }

        public void Run()
        {
            server.Connect(this);
            try
            {
                StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    JToken request;
                    try
                    {
                        request = Wire.ParseJson(Wire.Decrypt(line));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("bad line from " + (Uid ?? "-") + ": " + e.Message);
                        continue;
                    }
                    server.Handle(this, request);
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                server.Disconnect(this);
                client.Close();
            }
        }

        /// <summary>
        /// Sends {"type":"role","message":{"action":A,"code":0,"data":D}} to this client
        /// </summary>
        public void Send(string action, JToken data)
        {
            JObject message = new JObject { ["action"] = action, ["code"] = 0, ["data"] = data };
            JObject envelope = new JObject { ["type"] = "role", ["message"] = message };
            string line = Wire.Encrypt(envelope.ToString(Formatting.None));
            lock (writer)
            {
                try
                {
                    writer.WriteLine(line);
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }
    }
}
