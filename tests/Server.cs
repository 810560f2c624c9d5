using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

/// <summary>
/// A server stand-in of a test's own (node stubs/server/server.js) on a free port, for tests that
/// stop it or start it with settings of their own, leaving the shared one running.
/// </summary>
public sealed class Server : IDisposable
{
    readonly int port;
    readonly string promoUrl;
    Process node;

    public Server(string promoUrl = null)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        this.promoUrl = promoUrl;
        Start();
    }

    public string Address
    {
        get { return "http://127.0.0.1:" + port; }
    }

    /// <summary>The settings that point a game at this server.</summary>
    public Dictionary<string, string> Env
    {
        get { return new Dictionary<string, string> { { "APPCONFIG_URI", Address }, { "APPCONFIG_WEBURL_HEAD", Address } }; }
    }

    public void Start()
    {
        var info = new ProcessStartInfo("node", "stubs/server/server.js") { WorkingDirectory = Game.Root, RedirectStandardOutput = true };
        info.Environment["PORT"] = port.ToString();
        if (promoUrl != null)
        {
            info.Environment["PROMO_URL"] = promoUrl;
        }
        node = Process.Start(info);
        Assert.Contains("listening", node.StandardOutput.ReadLine());
    }

    public void Stop()
    {
        node.Kill();
        node.WaitForExit();
    }

    public void Dispose()
    {
        if (!node.HasExited)
        {
            Stop();
        }
    }
}
