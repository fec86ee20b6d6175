using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Test helper: the game booted as the player boots it, driven by the player's own commands (player/Program.cs),
/// against the game server stand-in (stubs/GameServer, built, under mono) on 127.0.0.1:8282 with a fresh roles file.
/// Each session starts from a fresh engine and fresh game statics, and a fresh persistentDataPath: a device where the
/// new-player guides were done (their flags saved), unless `guides: true` (a new device, where they show).
/// <code>
/// using (var game = new GameSession())        // new GameSession(server: false): no server; StartServer()/StopServer()
///                                             // new GameSession(roles: json): the server starts from that roles file
/// {
///     game.Login("ann");                      // login panel, type name/username, click btn_login, until scene "Load"
///     game.Run("click btn_x");                // any player command; `wait` runs its frames at once
///     game.Until(() => ...);                  // frames (at real time) until the condition holds, false after 10 s
///     string screen = game.Show("ui_main");   // the `show` lines; game.Log: the game's log and the commands' output
///     game.Reboot();                          // the app closed and started again (same server, same folder)
/// }
/// </code>
/// </summary>
public sealed class GameSession : IDisposable
{
    /// <summary>
    /// The folder two levels above the engine's data path, where the server's build output is
    /// found.
    /// </summary>
    static readonly string root = Path.GetFullPath(Path.Combine(Application.dataPath, "../.."));
    readonly StringWriter log = new StringWriter();
    readonly TextWriter output;
    Process server;
    readonly string serverOptions;

    /// <param name="roles">the server's roles file to start from (JSON, as the server stand-in keeps it), if any</param>
    /// <param name="serverOptions">more arguments of the server stand-in, such as "--notice TEXT"</param>
    /// <param name="guides">a new device: the new-player guides show</param>
    public GameSession(bool server = true, string roles = null, string serverOptions = "", bool guides = false)
    {
        this.serverOptions = serverOptions;
        // Server output arrives on another thread. Log locks this same writer, so a read never
        // meets a half-written line.
        output = TextWriter.Synchronized(log);
        // A unique folder per session, so sessions never share saved flags or roles.
        DataFolder = Path.Combine(Path.GetTempPath(), "tapgame-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataFolder);
        RolesFile = Path.Combine(DataFolder, "roles.json");
        if (roles != null)
        {
            File.WriteAllText(RolesFile, roles);
        }
        try
        {
            if (server)
            {
                StartServer();
            }
            Boot();
            // This must come after Boot, which resets every Singleton instance; flags set before
            // it would be lost.
            if (!guides)
            {
                UserData done = Singleton<UserData>.Instance;
                done.NeedMainUIGuide = done.NeedFightBossGuide = done.NeedMaidGuide = done.NeedSignUpGuide = false;
                done.NeedMiracleGuide = done.NeedReincarnGuide = done.NeedCastleGuide = false;
            }
        }
        catch
        {
            // A failed start still stops the server process and deletes the folder.
            Dispose();
            throw;
        }
    }

    /// <summary>persistentDataPath of the game; the roles file of the server is kept there too</summary>
    public string DataFolder { get; }

    public string RolesFile { get; }

    /// <summary>The game's log lines and the commands' output so far</summary>
    public string Log
    {
        get { lock (output) { return log.ToString(); } }
    }

    /// <summary>The roles as the server stand-in stored them ("" before the first)</summary>
    public string StoredRoles
    {
        // A missing file is an IOException, so this gives "" until the server writes one.
        get { try { return File.ReadAllText(RolesFile); } catch (IOException) { return string.Empty; } }
    }

    /// <summary>Runs a player command</summary>
    public void Run(string command)
    {
        Program.Run(command);
    }

    /// <summary>The screen under the path: the lines that `show` prints</summary>
    public string Show(string path = "")
    {
        StringWriter screen = new StringWriter();
        // Output is captured only for this one command, then goes back to the session log.
        Program.Out = screen;
        Program.Run("show " + path);
        Program.Out = output;
        // The first printed line is dropped.
        return string.Join("\n", screen.ToString().Split('\n').Skip(1));
    }

    /// <summary>Runs frames until the condition holds (false after the timeout); frames keep up with real time, for the network</summary>
    public bool Until(Func<bool> done, double seconds = 10)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // A condition that already holds runs no frame at all.
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                return false;
            }
            Program.Frame();
            // Lets real time pass so network replies can arrive between frames.
            Thread.Sleep(1);
        }
        return true;
    }

    /// <summary>Waits for the login panel, types the name and clicks login; true once scene "Load" is loading</summary>
    public bool Login(string name)
    {
        Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null);
        Run("type name/username " + name);
        Run("click btn_login");
        return Until(() => SceneManager.GetActiveScene().name == "Load");
    }

    /// <summary>The app closed and started again: a fresh engine and game, the same server and folder</summary>
    public void Reboot()
    {
        Boot();
    }

    public void StartServer()
    {
        // Both paths are quoted; serverOptions are passed as written.
        server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(root, "stubs/GameServer/bin/Debug/net48/GameServer.exe") + "\" \"" + RolesFile + "\" " + serverOptions)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        });
        ManualResetEvent listening = new ManualResetEvent(false);
        server.OutputDataReceived += (sender, e) =>
        {
            output.WriteLine("server: " + e.Data);
            // Null marks the end of the stream, so a server that exits early releases the wait at
            // once; HasExited then reports it.
            if (e.Data == null || e.Data.StartsWith("listening"))
            {
                listening.Set();
            }
        };
        server.BeginOutputReadLine();
        if (!listening.WaitOne(10000) || server.HasExited)
        {
            StopServer();
            throw new InvalidOperationException("the server stand-in did not start");
        }
    }

    public void StopServer()
    {
        if (server != null)
        {
            if (!server.HasExited)
            {
                server.Kill();
            }
            // Waiting for exit frees the port before the next session starts a server.
            server.WaitForExit();
            server = null;
        }
    }

    public void Dispose()
    {
        Shutdown();
        StopServer();
        // Later engine logging will not write into this session's log.
        Engine.Log = null;
        Program.Out = null;
        try
        {
            // A folder still in use stays behind rather than failing the test.
            Directory.Delete(DataFolder, true);
        }
        catch (IOException)
        {
        }
    }

    void Boot()
    {
        // Ends any running game first, so Reboot starts from nothing.
        Shutdown();
        Engine.Reset();
        Engine.PersistentDataPath = DataFolder;
        Engine.Log = output;
        Program.Out = output;
        Program.Paced = false;
        Program.Boot();
    }

    /// <summary>
    /// Ends the game that runs, with no Abort (this Mono may crash or hang when an abort meets a thread in a socket call or
    /// one that ends itself): stops its connection's loops (isRunning false), wakes the send thread with an empty item and
    /// waits for it, shuts the socket down where it is connected, so that the receive thread's Receive returns 0, waits for
    /// that thread, then closes the socket; then sets every static of the game's classes back to its start (as a new process
    /// would have them), Singleton&lt;T&gt; instances included, and the pools' list (PathologicalGames.PoolManager: the pools
    /// of the engine's objects gone)
    /// </summary>
    static void Shutdown()
    {
        // DeclaredOnly: each type resets its own statics; inherited ones are reset with the type
        // that declares them.
        const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        TcpClientThread connection = (TcpClientThread)typeof(TcpHandler).GetField("tcpClient", statics).GetValue(null);
        if (connection != null && connection.ClientSocket != null)
        {
            typeof(TcpClientThread).GetField("isRunning", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(connection, false);
            // The send thread is joined before the socket is shut down and the receive thread is
            // joined.
            connection.SendAsync(null);
            connection.TcpSendThread.Join();
            if (connection.ClientSocket.Connected)
            {
                connection.ClientSocket.Shutdown(SocketShutdown.Both);
            }
            connection.TcpReceiveThread.Join();
            connection.ClientSocket.Close();
        }
        // Open generic types are skipped: their statics cannot be set without type arguments.
        // PoolManager is in another assembly, so it is added by hand.
        foreach (Type type in typeof(Game).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).Concat(new[] { typeof(PathologicalGames.PoolManager) }))
        {
            // Constants cannot be set and are left alone.
            foreach (FieldInfo field in type.GetFields(statics).Where(f => !f.IsLiteral))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            if (type.TypeInitializer != null)
            {
                // Runs the static initializers again over the zeroed fields, giving the values a
                // new process starts with.
                type.TypeInitializer.Invoke(null, null);
            }
            // Only classes with a public parameterless constructor get a Singleton<> closed over
            // them; all others are skipped.
            if (type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                typeof(Singleton<>).MakeGenericType(type).GetField("instance", statics).SetValue(null, null);
            }
        }
    }
}
