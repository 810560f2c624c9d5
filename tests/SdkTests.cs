/*
 * Tests the game's SDK-facing code inside the test process. One InProcessEngine is shared through
 * xUnit's class fixture, and each test advances it frame by frame so ads, timers and network
 * callbacks can fire. Because singletons and PlayerPrefs are static, state carries over between
 * tests, so timer tests use their own names and remove their timers. NetworkIO and ScreenHelp are
 * checked directly, and MatchHelper runs against the live server and is compared with its room
 * list fetched over HTTP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using IxvaTra;
using IxvaTra.Network;
using UnityEngine;
using UnityEngine.StandIn;
using Util.Unity;
using Xunit;

// The one in-process engine of the test assembly: the game's singletons and PlayerPrefs are static.
public sealed class InProcessEngine
{
    public readonly EngineHost Host;

    public InProcessEngine()
    {
        // The working directory is set to the game root before the host is built, and the host
        // gets a fresh temp directory of its own.
        Directory.SetCurrentDirectory(Game.Root);
        Host = new EngineHost(Directory.CreateTempSubdirectory("sdk-").FullName);
    }

    // Runs frames until done holds, for at most ten seconds of real time (network answers come from other threads).
    public void RunUntil(Func<bool> done)
    {
        // The check after the loop fails the test with "timed out" if done is still false; the 5
        // ms sleep keeps the loop from spinning.
        var deadline = DateTime.Now.AddSeconds(10);
        while (!done() && DateTime.Now < deadline)
        {
            Host.Frame();
            Thread.Sleep(5);
        }
        Assert.True(done(), "timed out");
    }
}

public class SdkTests : IClassFixture<InProcessEngine>
{
    readonly InProcessEngine engine;

    public SdkTests(InProcessEngine engine)
    {
        this.engine = engine;
    }

    [Fact]
    public void AdsManagerLoadsShowsAndReloadsAdsAndAnswersEveryCaller()
    {
        // Counts callbacks: the first interstitial, both videos and the disabled interstitial each
        // call back once, giving 4, so none of the three banner callbacks may run.
        int closed = 0;
        AdsManager.Enable = true;
        AdsManager.Initialize();
        Assert.False(AdsManager.InterstitialHasReady());
        // An interstitial becomes ready only after frames run, both at start and again after one
        // has been shown.
        engine.Host.Frames(70);
        Assert.True(AdsManager.InterstitialHasReady());
        AdsManager.PlayInterstitial(() => closed++);
        Assert.Equal(1, closed);
        Assert.False(AdsManager.InterstitialHasReady());
        engine.Host.Frames(70);
        Assert.True(AdsManager.InterstitialHasReady());

        AdsManager.PlayBanner(BannerPosition.Bottom, () => closed++);
        Assert.True(AdsManager.BannerHasReady());
        Assert.Equal(new Vector2(320, 50), AdsManager.GetBannerSize());
        AdsManager.StopBanner();
        Assert.False(AdsManager.BannerHasReady());
        string shown = null;
        // Keeps the last BannerView.Show log line, so the test can check where each banner was
        // placed.
        Application.LogCallback log = (message, trace, type) => shown = message.StartsWith("BannerView.Show") ? message : shown;
        Application.logMessageReceived += log;
        AdsManager.PlayBanner(new Vector2(10, 20), () => closed++);
        Assert.True(AdsManager.BannerHasReady());
        Assert.EndsWith(" at 10,20", shown);
        // A second PlayBanner without a StopBanner in between must be shown at Bottom.
        AdsManager.PlayBanner(BannerPosition.Bottom, () => closed++);
        Application.logMessageReceived -= log;
        Assert.EndsWith(" at Bottom", shown);
        AdsManager.StopBanner();

        AdsManager.PlayShortVideo(() => closed++);
        AdsManager.PlayLongVideo(() => closed++);
        // Even with Enable false, the interstitial still calls back.
        AdsManager.Enable = false;
        AdsManager.PlayInterstitial(() => closed++);
        Assert.Equal(4, closed);
    }

    [Fact]
    public void UnityTimerCountsDownPausesThenFinishesAndIsRemoved()
    {
        var timer = UnityTimerManager.Get("sdk-timer");
        Assert.Same(timer, UnityTimerManager.Get("sdk-timer"));
        float left = -1;
        int finished = 0;
        // OnElaps reports the seconds left; after 15 frames of a 0.5 s wait, 0.2 to 0.3 s must
        // remain, which fits frames of about 1/60 s.
        timer.OnElaps.AddListener(t => left = t);
        timer.Wait(0.5f, () => finished++);
        engine.Host.Frames(15);
        Assert.InRange(left, 0.2f, 0.3f);
        // At that pace, 60 paused frames would pass the deadline, so finished staying 0 shows that
        // Pause stops the countdown.
        timer.Pause();
        engine.Host.Frames(60);
        Assert.Equal(0, finished);
        timer.Resume();
        engine.Host.Frames(20);
        Assert.Equal(1, finished);
        Assert.Equal(0f, left);
        // The timer is destroyed only after a frame, and Unity's == overload then reports it as
        // null.
        UnityTimerManager.Remove("sdk-timer");
        engine.Host.Frame();
        Assert.False(UnityTimerManager.Contains("sdk-timer"));
        Assert.True(timer == null);
    }

    [Fact]
    public void UnityTimerManagerGivesAFreshTimerOnceTheOldOneIsDestroyedByASceneLoad()
    {
        // Destroys the timer's object outside the manager, as a scene load would; Get must then
        // build a new timer, and a zero wait finishes on the next frame.
        UnityEngine.Object.Destroy(UnityTimerManager.Get("sdk-scene-timer").gameObject);
        engine.Host.Frame();
        int finished = 0;
        UnityTimerManager.Get("sdk-scene-timer").Wait(0f, () => finished++);
        engine.Host.Frame();
        Assert.Equal(1, finished);
        UnityTimerManager.Remove("sdk-scene-timer");
    }

    /// <summary>
    /// Records every message and throws on the first one only.
    /// </summary>
    class ThrowsOnce : INetworkIOMessageListener
    {
        public readonly List<string> Handled = new List<string>();

        public void Handle(string msgType, string msgContent)
        {
            Handled.Add(msgType);
            if (Handled.Count == 1)
            {
                throw new InvalidOperationException(msgType);
            }
        }
    }

    [Fact]
    public void NetworkIODispatchHandlesEachMessageOnceWhenAHandlerThrows()
    {
        var io = new NetworkIO(Game.Server, "key", "secret");
        var listener = new ThrowsOnce();
        io.AddListener(listener);
        io.PushMsgToBuffer("login", "1");
        io.PushMsgToBuffer("plist", "2");
        // The first Dispatch throws from the login handler; the second must deliver only plist, so
        // login must already be off the buffer when its handler throws.
        Assert.Throws<InvalidOperationException>(() => io.Dispatch());
        io.Dispatch();
        Assert.Equal(new[] { "login", "plist" }, listener.Handled);
    }

    [Fact]
    public void ScreenHelpScalesTheScreenToTheDesignSize()
    {
        var screen = new ScreenHelp();
        // In this engine, width and height come out as 750 by 1334 and both scale factors as 1.
        Assert.Equal(new[] { 750f, 1334f, 1f, 1f }, new[] { screen.width, screen.height, screen.widthTimesBestScreen, screen.heightTimesBestScreen });
    }

    [Fact]
    public void MatchHelperMatchAnswersWithTheServersOpenRooms()
    {
        string rooms;
        using (var http = new HttpClient())
        {
            // Fetches the open room list first, so the matched room number can be looked up in it.
            rooms = http.GetStringAsync(Game.Server + "/api/v1/room/roomNum").Result;
        }
        MatchHelper.Initi(Game.Server);
        MatchData answer = null;
        MatchHelper.Match("100000001", "token", data => answer = data);
        engine.RunUntil(() => answer != null);
        Assert.Equal("0", answer.status);
        Assert.Contains("\"roomNum\":\"" + answer.roomNum + "\"", rooms);
    }
}
