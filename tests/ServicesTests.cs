using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

public class ServicesTests
{
    const string Login = "Canvas/LoginPanelMulti(Clone)";
    const string Ball = "GameRoot/Gaming2D/PlayerBall";

    // A server stand-in of the test's own on a free port, since the server reads PROMO_URL at its start.
    sealed class Server : IDisposable
    {
        readonly Process process;
        public readonly string Url;

        public Server(string promoUrl)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port;
            var info = new ProcessStartInfo("node", "stubs/server/server.js") { WorkingDirectory = Game.Root, RedirectStandardOutput = true };
            info.Environment["PORT"] = port.ToString();
            info.Environment["PROMO_URL"] = promoUrl;
            process = Process.Start(info);
            using (var http = new HttpClient())
            {
                for (var deadline = DateTime.Now.AddSeconds(10); ; Thread.Sleep(100))
                {
                    try
                    {
                        http.GetStringAsync(Url + "/api/v1/room/roomNum").Wait();
                        return;
                    }
                    catch (AggregateException) when (DateTime.Now < deadline)
                    {
                    }
                }
            }
        }

        public Dictionary<string, string> Env
        {
            get { return new Dictionary<string, string> { { "APPCONFIG_URI", Url }, { "APPCONFIG_WEBURL_HEAD", Url } }; }
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    [Fact]
    public void SoloRunLogsGameStartAndReviveShownAndUsed()
    {
        using (var game = new Game())
        {
            game.WaitFor(Login, "OnePlay");
            game.Do("click " + Login + "/AllStartGameBtn/OnePlay", "wait 3.5", "tap");
            game.Do("touch " + Ball + " GameRoot/Gaming2D/GameOverDown", "wait 2.5");
            game.WaitFor("Canvas", "AdsPanel(Clone)");
            game.WaitLog("Umeng.Analytics.Event 200005");
            game.WaitLog("Umeng.Analytics.Event 200011");
            Assert.DoesNotContain("Umeng.Analytics.Event 200010", game.Log);
            game.Do("click Canvas/AdsPanel(Clone)/Content/RebornBtn");
            game.WaitLog("Umeng.Analytics.Event 200010");
        }
    }

    [Fact]
    public void OpenPromotionShowsTheLinkThatOpensItsUrlAndTheBannerPlays()
    {
        const string promo = "https://promo.example/basketball";
        using (var server = new Server(promo))
        using (var game = new Game(env: server.Env))
        {
            game.WaitFor(Login, "link");
            game.Do("click " + Login + "/link");
            game.WaitLog("OpenURL " + promo);
            game.WaitLog("Activity.PlayBanner", 10);
        }
    }
}
