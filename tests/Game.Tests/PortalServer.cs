/*
 * Starts the portal server as a separate `dotnet` process on a free loopback port, with a users
 * file written into the given directory. It collects every stdout line the process prints so tests
 * can read them and wait on them. The constructor returns once the startup line appears, and
 * `Dispose` kills the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

/// <summary>The portal server stand-in (stubs/PortalServer) as a process; its output lines are kept.</summary>
public sealed class PortalServer : IDisposable
{
    readonly Process process;
    readonly List<string> lines = new List<string>();
    public readonly string Url;
    public readonly int Port;

    public PortalServer(string dir, string userLines = "demo demo\n")
    {
        // The server's dll path comes from the test assembly's `AssemblyMetadata` entry keyed
        // `PortalServer`; `First` throws if that entry is absent.
        string dll = typeof(PortalServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "PortalServer").Value;
        string users = Path.Combine(dir, "users.txt");
        // The users file holds a header line followed by `userLines`, which defaults to one login
        // `demo` with password `demo`.
        File.WriteAllText(users, "# login password\n" + userLines);
        Port = EngineTest.FreePort();
        Url = "http://127.0.0.1:" + Port;
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        foreach (string a in new[] { dll, Port.ToString(), users }) start.ArgumentList.Add(a);
        process = Process.Start(start);
        // Output lines arrive on another thread while tests call `Lines`, so each add and each
        // snapshot takes the lock on `lines`.
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
        process.BeginOutputReadLine();
        // Polls every 10 ms for the "Portal server on" line, but gives up after 20 seconds and
        // returns without throwing.
        var clock = Stopwatch.StartNew();
        while (!Lines.Any(l => l.StartsWith("Portal server on")) && clock.Elapsed.TotalSeconds < 20) Thread.Sleep(10);
    }

    /// <summary>
    /// Returns a copy, so callers can enumerate it while new lines are still being added.
    /// </summary>
    public string[] Lines { get { lock (lines) return lines.ToArray(); } }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
        process.Dispose();
    }
}
