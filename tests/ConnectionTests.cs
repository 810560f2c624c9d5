/*
 * Drives a signed-in game against a Server that each test owns, stops that server mid-session and
 * checks what the player sees. It covers the break-line panel, a message sent while cut off that
 * retries until the server returns, dropping that message with Back, and signing in again. SignIn
 * waits for the start panel before returning, so stopping the server always cuts a session that
 * was already established. Opens counts socket-open lines in the game's log, which is how the
 * tests measure reconnection attempts.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>The lost connection, against a server stand-in of its own that each test stops and starts again.</summary>
public class ConnectionTests
{
    const string L = "Canvas/LoginPanelMulti(Clone)";
    const string S = "Canvas/StartPanel(Clone)";
    const string R = "Canvas/RoomPanel(Clone)";
    const string Break = "Canvas/BreakLinePanel(Clone)";
    const string Wait = "Canvas/WaiteConnectTip(Clone)";

    static Game SignIn(string user, Server server)
    {
        var game = new Game(user, env: server.Env);
        game.Do("wait 3", "click " + L + "/AllStartGameBtn/MorePlay", "wait 0.5", "click " + L + "/AllLoginBtn/WeChat");
        game.WaitFor("Canvas", "StartPanel(Clone)");
        return game;
    }

    /// <summary>
    /// Counts every "Socket Open!" line logged so far; the difference between two counts is the
    /// number of connection attempts made between them.
    /// </summary>
    static int Opens(Game game)
    {
        return Regex.Matches(game.Log, "Socket Open!").Count;
    }

    [Fact]
    public void StoppedServerOpensBreakLinePanelAndReConnectionSignsInAgainOnceItIsBack()
    {
        using (var server = new Server())
        using (var game = SignIn("t4-break", server))
        {
            server.Stop();
            game.WaitFor("Canvas", "BreakLinePanel(Clone)", "ReConnectionBtn");
            server.Start();
            game.Do("click " + Break + "/ReConnectionBtn");
            // The game's automatic-login log line shows that the new connection signed the player
            // in again before the room is created.
            game.WaitLog("直接登录");
            game.Do("wait 1", "click " + L + "/AllStartGameBtn/MorePlay", "click " + S + "/CreatRoomBtn");
            var canvas = game.WaitFor("Canvas", "RoomPanel(Clone)", "RoomNumber");
            Assert.DoesNotContain("BreakLinePanel", canvas);
        }
    }

    [Fact]
    public void MessageSentWhileDisconnectedWaitsRetryingEveryTwoSecondsGoesOutAndReConnectionThenClosesTheNotice()
    {
        using (var server = new Server())
        using (var game = SignIn("t4-wait", server))
        {
            server.Stop();
            game.WaitFor("Canvas", "BreakLinePanel(Clone)");
            // Taken after the break panel shows, so only attempts made while the create request
            // waits are counted. The 4.5 s in-game wait plus 300 ms here should hold exactly two
            // more attempts, one every two seconds.
            var opens = Opens(game);
            game.Do("click " + S + "/CreatRoomBtn", "wait 4.5");
            Assert.Contains("WaiteConnectTip(Clone)", game.Show("Canvas"));
            Thread.Sleep(300);
            Assert.Equal(opens + 2, Opens(game));
            server.Start();
            game.WaitFor(R + "/RoomNumber", "Text text=\"");
            Assert.DoesNotContain("WaiteConnectTip", game.Show("Canvas"));
            // The room was created over the restored link, yet clicking ReConnectionBtn still
            // leads back to the login panel and closes the break panel.
            game.Do("click " + Break + "/ReConnectionBtn", "wait 3");
            var canvas = game.Show("Canvas");
            Assert.Contains("LoginPanelMulti(Clone)", canvas);
            Assert.DoesNotContain("BreakLinePanel", canvas);
        }
    }

    [Fact]
    public void BackGivesUpTheWaitingMessage()
    {
        using (var server = new Server())
        using (var game = SignIn("t4-giveup", server))
        {
            server.Stop();
            game.WaitFor("Canvas", "BreakLinePanel(Clone)");
            // The join request goes out while the game is cut off, so it waits behind the tip.
            // BackButton must drop it, which the absence of a join response in the log confirms
            // after the server is back.
            game.Do("type " + S + "/Input 123456", "click " + S + "/JoinRoomBtn", "wait 0.5", "click " + Wait + "/BackButton");
            Assert.DoesNotContain("WaiteConnectTip", game.Show("Canvas"));
            server.Start();
            game.Do("wait 4.5");
            Assert.Contains("StartPanel(Clone)", game.Show("Canvas"));
            Assert.DoesNotContain("NetworkRespJoinRoom", game.Log);
        }
    }
}
