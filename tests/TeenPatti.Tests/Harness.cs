// Runs the start as the example does (Scene.Build and the frame loop), in simulated time, against the game server
// stand-in started in-process with its short test timings; a fresh preferences folder per harness.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The server's ports are fixed (the client always dials 8007), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Harness : IDisposable
{
    // Another loopback address and port (TEST_TABLE_IP, TEST_HTTP_PORT) let a second checkout run its tests at the same time.
    public static readonly int HttpPort = int.Parse(Environment.GetEnvironmentVariable("TEST_HTTP_PORT") ?? "28080");
    static readonly string TableIp = Environment.GetEnvironmentVariable("TEST_TABLE_IP") ?? "127.0.0.1";
    public const string Panel = "Camera/Anchor/TeenPattiPanel";
    public readonly StandInServer Server;   // null when started without the server
    public readonly string PrefsFolder = Directory.CreateTempSubdirectory("teenpatti-test-").FullName;
    readonly List<string> output = new List<string>();

    // settings: the server's timings and rules a test needs (its address and port are set here).
    public Harness(bool withServer = true, ServerSettings settings = null)
    {
        if (withServer)
        {
            settings ??= new ServerSettings();
            settings.HttpPort = HttpPort; settings.TableIp = TableIp;
            Server = new StandInServer(settings);
            Server.Start();
        }
        // Without the server nothing listens on the proxy port, as when the network is down.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + HttpPort);
        Host.Output = line => { lock (output) output.Add(line); };
    }

    // A start of the app: the scene ends, the stored preferences are read again, the scene is built anew.
    public void Start()
    {
        Host.PersistentDataPath = PrefsFolder;
        Host.Reset();
        Scene.Build();
    }

    // A returning guest: the first start registers them (a new guest is seated at a table), atServer then changes their
    // account on the server, and the second start logs them in to the lobby. Returns their id.
    public string ReturningGuestToLobby(Action<Account> atServer = null)
    {
        Start();
        Assert.True(RunUntil(() => PlayerPrefs.HasKey("tp_player_id")), "registered");
        string id = PlayerPrefs.GetString("tp_player_id");
        if (atServer != null) lock (Server.State) atServer(Server.State.ById(id));
        Start();
        Assert.True(RunUntil(() => Label(Panel + "/LobbyScreen(Clone)/CenterAnchor/ChipsLabel") != null), "lobby");
        return id;
    }

    public bool RunUntil(Func<bool> condition, float maxSimSeconds = 60, double maxRealSeconds = 30) =>
        Host.RunUntil(condition, maxSimSeconds, maxRealSeconds);

    public void Click(string path, string script) => Scene.Click(path, script);
    public string Label(string path) => Scene.Label(path);
    public bool Active(string path) { var t = Scene.Find(path); return t != null && t.gameObject.activeInHierarchy; }
    public List<string> Output { get { lock (output) return output.ToList(); } }

    // The paths the server was asked for, in order.
    public List<string> Requests => Server.State.RequestLog().Select(r => r.Path).ToList();

    // True when the requests contain these paths in this order (others may come between).
    public bool Requested(params string[] paths)
    {
        int i = 0;
        foreach (var p in Requests) if (i < paths.Length && p.TrimEnd('/').EndsWith(paths[i])) i++;
        return i == paths.Length;
    }

    public void Dispose()
    {
        Host.Reset();
        Host.Output = Console.WriteLine;
        Server?.Dispose();
        try { Directory.Delete(PrefsFolder, true); } catch (IOException) { }
    }
}
