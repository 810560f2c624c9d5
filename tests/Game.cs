/*
 * Runs the game as a child dotnet process and drives it line by line. Commands go to standard
 * input, shown trees come back on standard output, and everything the game logs arrives on
 * standard error. Output lines pile up in a shared list that Show reads up to a unique marker and
 * then clears, so each Show sees only lines that came after the previous one. The log is kept
 * whole for the life of the process. WaitFor and WaitLog poll on top of these, and Dispose quits
 * the game or kills it when its input can no longer be written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>
/// One run of the start (stubs/UnityPlayer), driven through its standard input as a player would.
/// The server stand-in's address comes from APPCONFIG_URI / APPCONFIG_WEBURL_HEAD (tests/run).
/// </summary>
public sealed class Game : IDisposable
{
    readonly Process process;
    readonly List<string> output = new List<string>();
    readonly StringBuilder log = new StringBuilder();
    /// <summary>
    /// Numbers each Show's marker, so an answer to an earlier marker is never taken for the current
    /// one.
    /// </summary>
    int marks;

    public string DataDir { get; private set; }

    public Game(string user = "tester", string data = null, string platform = "Android", Dictionary<string, string> env = null)
    {
        // A null folder gets a fresh temporary one, so saved prefs carry over between games only
        // when a test passes a DataDir on.
        DataDir = data ?? Directory.CreateTempSubdirectory("game-").FullName;
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = Root,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "UnityPlayer.dll"));
        info.ArgumentList.Add("--data");
        info.ArgumentList.Add(DataDir);
        info.ArgumentList.Add("--platform");
        info.ArgumentList.Add(platform);
        // The user name reaches the game through its environment; entries in env are set after it
        // and can override it.
        info.Environment["STANDIN_USER"] = user;
        if (env != null)
        {
            foreach (var pair in env)
            {
                info.Environment[pair.Key] = pair.Value;
            }
        }
        process = Process.Start(info);
        // Both handlers run on reader threads, so the list and the builder are touched only under
        // their locks. A null Data marks the end of a stream and is skipped.
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
        process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    /// <summary>The repository's folder, so the start finds src/Resources wherever the tests were built.</summary>
    public static string Root
    {
        get
        {
            // The Root metadata entry, made into a full path, wins; without it the current folder
            // is used.
            foreach (var meta in typeof(Game).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
            {
                if (meta.Key == "Root")
                {
                    return Path.GetFullPath(meta.Value);
                }
            }
            return Directory.GetCurrentDirectory();
        }
    }

    public static string Server
    {
        // Read from the test process's environment, with a local default when the variable is
        // unset; Peer sockets connect here.
        get { return Environment.GetEnvironmentVariable("APPCONFIG_WEBURL_HEAD") ?? "http://127.0.0.1:3123"; }
    }

    public string Log
    {
        get { lock (log) return log.ToString(); }
    }

    public void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            process.StandardInput.WriteLine(command);
        }
        // Flushing sends the whole batch at once; otherwise commands could sit in the writer's
        // buffer while Show polls for an answer.
        process.StandardInput.Flush();
    }

    /// <summary>The tree `show PATH` prints, once every command sent before it has run.</summary>
    public string Show(string path = "")
    {
        // Showing the marker path makes the game print a "! " line containing the mark after the
        // real tree. Seeing that line means every command sent before it has been handled.
        var mark = "~mark" + (++marks);
        Do("show " + path, "show " + mark);
        var text = new StringBuilder();
        var deadline = DateTime.Now.AddSeconds(60);
        var read = 0;
        while (DateTime.Now < deadline)
        {
            lock (output)
            {
                // read persists across polls, so no line is appended twice while the list grows.
                for (; read < output.Count; read++)
                {
                    if (output[read].StartsWith("! ") && output[read].Contains(mark))
                    {
                        return Cut(text.ToString(), path);
                    }
                    // The echoed header of the marker show is dropped. Other lines, including
                    // trees from earlier shows, are kept for Cut to trim.
                    if (output[read] != "# show " + mark)
                    {
                        text.AppendLine(output[read]);
                    }
                }
            }
            Thread.Sleep(20);
        }
        throw new TimeoutException("no answer to show " + path + "\n" + Log);
    }

    string Cut(string text, string path)
    {
        lock (output)
        {
            // Clearing here makes the next Show start at index 0 on lines that arrived after this
            // answer.
            output.Clear();
        }
        // Keeps the text from the last header of this path onward, which drops trees left over
        // from earlier unread shows. For an empty path the header trims to "# show"; if no header
        // is found, the whole text is returned.
        var at = text.LastIndexOf(("# show " + path).TrimEnd() + Environment.NewLine);
        return at < 0 ? text : text.Substring(at);
    }

    /// <summary>Shows PATH every half second until it holds all the given texts.</summary>
    public string WaitFor(string path, params string[] texts)
    {
        var deadline = DateTime.Now.AddSeconds(30);
        string tree = null;
        while (DateTime.Now < deadline)
        {
            tree = Show(path);
            if (Array.TrueForAll(texts, t => tree.Contains(t)))
            {
                return tree;
            }
            // The wait is sent to the game rather than slept, so game time advances between polls;
            // each round costs one Show and half a second of game time.
            Do("wait 0.5");
        }
        // Assert.Fail throws, so the return after it is never reached.
        Assert.Fail("waited for " + string.Join(", ", texts) + " in\n" + tree + "\nlog:\n" + Tail(Log));
        return tree;
    }

    /// <summary>Waits until the game's log holds the text.</summary>
    public void WaitLog(string text, int seconds = 30)
    {
        var deadline = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < deadline && !Log.Contains(text))
        {
            Thread.Sleep(100);
        }
        // The check runs once more after the loop, so text that arrives just at the deadline still
        // passes.
        Assert.True(Log.Contains(text), "log lacks " + text + "\n" + Tail(Log));
    }

    static string Tail(string text)
    {
        // Keeps only the last 6000 characters, so failure messages show the newest log lines.
        return text.Length > 6000 ? text.Substring(text.Length - 6000) : text;
    }

    public void Quit()
    {
        Do("quit");
        // Waits up to 20 s for a clean exit, then kills the whole process tree.
        if (!process.WaitForExit(20000))
        {
            process.Kill(true);
        }
    }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            try
            {
                Quit();
            }
            catch (IOException)
            {
                process.Kill(true);
            }
        }
    }
}
