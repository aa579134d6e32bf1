/*
 * Base class for the host tests. For each test it builds a GameServer and a WebApi on free
 * loopback ports, resets the engine host, links the game server to the shell and sends console
 * output to a buffer that tests can search. Until and Frames move the engine forward frame by
 * frame, and Run passes command lines to the shell. Peer is a second client on a plain socket: a
 * background thread puts each received line in a queue, and Next takes packets from it by event
 * name. Dispose undoes the setup.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Example;
using Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Fresh stand-in servers on free loopback ports and a fresh engine for each test; the host's own scenes and commands.</summary>
public abstract class HostTest : IDisposable
{
    protected readonly GameServer game = new GameServer(0);
    protected readonly WebApi web;
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected HostTest()
    {
        // Binds to port 0 so the OS chooses a free port, reads that port back, then frees it so
        // WebApi can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        web = new WebApi(port);
        Host.Reset();
        Shell.Game = game;
        // Console.SetOut affects the whole process, which is one reason test parallelization is
        // turned off for the assembly.
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Host.Reset();
        Console.SetOut(console);
        game.Stop();
        web.Stop();
    }

    /// <summary>
    /// The game server address gets a trailing slash; the web API supplies its own full URL.
    /// </summary>
    protected (string, string) Urls => ("http://127.0.0.1:" + game.Port + "/", web.Url);

    /// <summary>Starts as the given player and runs until the main scene is there.</summary>
    protected void Start(int no = 1, string nick = "alice")
    {
        Shell.Start(no, nick, Urls);
        // The captured log is given as the assertion message, so a failed start shows what the
        // game printed.
        Assert.True(Until(() => Shell.Find("AndroidPluginManager") != null), log.ToString());
    }

    protected static bool Until(Func<bool> done, float seconds = 5f)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        // Each pass steps one engine frame and then sleeps 2 ms. The predicate is checked once
        // more after the loop, so the result reflects the final state even if time ran out.
        while (!done() && DateTime.UtcNow < until)
        {
            Host.Step(Shell.Frame);
            Thread.Sleep(2);
        }
        return done();
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) { Host.Step(Shell.Frame); Thread.Sleep(2); }
    }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines) Shell.Execute(line);
    }

    /// <summary>
    /// Returns null only when nothing is found at the path; GetComponent is not guarded.
    /// </summary>
    protected static string Text(string path) => Shell.Find(path)?.GetComponent<UILabel>().text;

    protected static Color Tint<T>(string path) where T : UIWidget => Shell.Find(path).GetComponent<T>().color;

    protected bool Until(string path, string text) => Until(() => Text(path) == text);
}

/// <summary>A second player on the game server: a plain socket speaking the one-packet-a-line protocol.</summary>
public sealed class Peer : IDisposable
{
    readonly TcpClient tcp;
    readonly StreamWriter writer;
    /// <summary>
    /// Public so a test can scan every line not yet taken, as the chat test does with bob.
    /// </summary>
    public readonly BlockingCollection<string> received = new BlockingCollection<string>();

    public Peer(int port, int no, string nick)
    {
        tcp = new TcpClient("127.0.0.1", port);
        writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
        var reader = new StreamReader(tcp.GetStream());
        new Thread(() =>
        {
            // A read error, such as the socket closing on Dispose, just ends the thread. The
            // thread is a background thread, so it never keeps the test process running.
            try { string line; while ((line = reader.ReadLine()) != null) received.Add(line); } catch (Exception) { }
        }) { IsBackground = true }.Start();
        // Registers right after connecting and blocks for the register reply; Next throws
        // TimeoutException if none comes.
        Emit("register", "{\"user_no\":" + no + ",\"user_nick\":\"" + nick + "\"}");
        Next("register");
    }

    /// <summary>
    /// A null json adds nothing to the string, so Emit("leave", null) sends "args":[].
    /// </summary>
    public void Emit(string name, string json) => writer.WriteLine("{\"name\":\"" + name + "\",\"args\":[" + json + "]}");

    /// <summary>The next packet of that event (holding the given text), skipping others.</summary>
    public string Next(string name, string part = "")
    {
        // Each wait lasts up to 5000 ms per packet, so steady traffic of other events keeps it
        // going. Lines that do not match are consumed and lost, and the closing quote in the
        // prefix keeps "join" from matching a longer name.
        while (received.TryTake(out var line, 5000))
            if (line.StartsWith("{\"name\":\"" + name + "\"") && line.Contains(part)) return line;
        throw new TimeoutException("no " + name);
    }

    public void Dispose() => tcp.Dispose();
}
