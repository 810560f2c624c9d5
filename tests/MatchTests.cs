/*
 * Plays two-player online matches using two game processes against the socket server. Where a
 * second player must send what a game cannot, Peer, a bare socket.io client, takes that role.
 * SignIn starts a game and clicks through login, CreateRoom reads the room number from the room
 * panel, and StartMatch has the guest join and the host start. Push builds the native message that
 * an invitation link sends, so link handling is tested without any link. Layout reads the hoop
 * layout line from a game's log, which both sides must log identically.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quobject.SocketIoClientDotNet.Client;
using Xunit;

/// <summary>Online matches and invitation links, on two starts against the server stand-in.</summary>
public class MatchTests
{
    const string L = "Canvas/LoginPanelMulti(Clone)";
    const string S = "Canvas/StartPanel(Clone)";
    const string R = "Canvas/RoomPanel(Clone)";
    const string G = "Canvas/GamingPanel(Clone)";
    const string Share = "Canvas/SharePanel(Clone)";
    const string Ball = "GameRoot/Gaming2D/PlayerBall";
    const string Started = "UmengHelperEvent_GameStart";

    /// <summary>Starts a game and signs it in with WeChat; callers wait for StartPanel.</summary>
    static Game SignIn(string user)
    {
        var game = new Game(user);
        game.Do("wait 3", "click " + L + "/AllStartGameBtn/MorePlay", "wait 0.5", "click " + L + "/AllLoginBtn/WeChat");
        return game;
    }

    static string CreateRoom(Game host)
    {
        host.WaitFor("Canvas", "StartPanel(Clone)");
        host.Do("click " + S + "/CreatRoomBtn");
        // Takes the first six-digit text under RoomNumber; if the panel holds none, the result is
        // an empty string.
        return Regex.Match(host.WaitFor(R + "/RoomNumber", "Text text=\""), "text=\"(\\d{6})\"").Groups[1].Value;
    }

    /// <summary>The guest joins the host's room by number and turns ready; the host starts; both count down.</summary>
    static void StartMatch(Game host, Game guest)
    {
        var room = CreateRoom(host);
        guest.WaitFor("Canvas", "StartPanel(Clone)");
        guest.Do("type " + S + "/Input " + room, "click " + S + "/JoinRoomBtn");
        // Joining makes the guest ready; the host waits for its other-player slot to show the
        // ready text before starting.
        host.WaitFor(R + "/AllPlayer/Other/Player1", "已准备");
        host.Do("click " + R + "/StartGameBtn");
    }

    /// <summary>What the native side sends when an invitation link opens the game.</summary>
    static string Push(string room)
    {
        // Contents is itself a JSON string, so the message carries JSON inside JSON.
        var contents = new JObject { ["Code"] = 0, ["RoomId"] = room }.ToString(Formatting.None);
        // The send command delivers this to the AndroidReceiver object's Receive, as the native
        // side would.
        return "send AndroidReceiver Receive " + new JObject { ["Type"] = "InteractionType_Push_Share", ["Contents"] = contents }.ToString(Formatting.None);
    }

    /// <summary>The hoop layout (enemyState) the game logged on receiving it.</summary>
    static string Layout(Game game)
    {
        game.WaitLog("{\"1010\":");
        // Takes the first whole log line that starts with the layout key, so two games' layouts
        // compare as plain strings.
        return Regex.Match(game.Log, "^\\{\"1010\":.*$", RegexOptions.Multiline).Value;
    }

    /// <summary>
    /// A bare socket.io player that creates a room, or joins one and turns ready. The start's ball never
    /// moves (physics is not simulated), so a peer is what can send a position that differs from the start.
    /// </summary>
    sealed class Peer : IDisposable
    {
        /// <summary>
        /// ForceNew gives each Peer its own connection. With AutoConnect off, the handlers are set
        /// before Open, and with reconnection off a dropped peer stays gone.
        /// </summary>
        readonly Socket socket = IO.Socket(Game.Server, new IO.Options { ForceNew = true, AutoConnect = false, Reconnection = false });
        readonly List<JObject> echoes = new List<JObject>();
        public string Id;
        public string Room;

        public Peer(string room = null)
        {
            var done = new ManualResetEventSlim();
            // Handlers chain: the connect sends register, its answer gives the id and token used
            // for login, and the login answer sends create or join.
            socket.On(Socket.EVENT_CONNECT, () => socket.Emit("register", "{}"));
            socket.On("register", d =>
            {
                var user = JObject.Parse(d.ToString());
                Id = (string)user["userId"];
                socket.Emit("login", new JObject { ["userId"] = Id, ["token"] = user["token"] }.ToString());
            });
            socket.On("login", d => socket.Emit(room == null ? "create" : "join", room == null ? "{\"cnt\":5,\"type\":0}" : "{\"roomId\":\"" + room + "\",\"pwd\":\"\"}"));
            socket.On("create_rst", d => { Room = (string)JObject.Parse(d.ToString())["roomId"]; done.Set(); });
            socket.On("join_rst", d =>
            {
                // After joining, the peer echoes prepareGame with status "1", which makes it ready
                // in the host's room.
                Echo("prepareGame", new JObject { ["UserID"] = Id, ["status"] = "1" }.ToString());
                done.Set();
            });
            socket.On("echo", d => { lock (echoes) echoes.Add(JObject.Parse(d.ToString())); });
            socket.Open();
            // If no room arrives within 10 s the constructor fails, before anything reads Room or
            // Id.
            Assert.True(done.Wait(10000), "the peer got no room");
        }

        public void Echo(string type, string content)
        {
            socket.Emit("echo", new JObject { ["type"] = type, ["content"] = content }.ToString());
        }

        /// <summary>The content of the first echo of that type the peer heard, waiting for it.</summary>
        public string Heard(string type)
        {
            // Polls up to 300 times, 100 ms apart, which is about 30 s in all.
            for (var i = 0; i < 300; i++)
            {
                lock (echoes)
                {
                    // Returns the first echo of the type, so later echoes of the same type are
                    // never seen.
                    var echo = echoes.Find(e => (string)e["type"] == type);
                    if (echo != null)
                    {
                        return (string)echo["content"];
                    }
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("the peer heard no " + type);
        }

        public void Dispose()
        {
            socket.Close();
        }
    }

    [Fact]
    public void OnlineMatchSharesCountdownLayoutAndScoresWaitsForBothThenShowsWinnerSharesAndRematches()
    {
        using (var host = SignIn("t4-match-host"))
        using (var guest = SignIn("t4-match-guest"))
        {
            StartMatch(host, guest);
            guest.WaitFor(G + "/Time", "text=\"2\"");
            host.WaitLog(Started);
            guest.WaitLog(Started);
            // Host and guest must have logged the same hoop layout.
            Assert.Equal(Layout(host), Layout(guest));
            host.Do("touch " + Ball + " GameRoot/Gaming2D/GameOverDown");
            // The host dies at once while the guest scores 2, so the host's result waits on the
            // guest and shows its pending labels.
            guest.Do("touch " + Ball + " Circle/CircleUp/ColliderUp", "touch " + Ball + " Circle/CircleUp/ColliderDown");
            guest.WaitFor(G + "/AllGamingScore/TwoPeople/My", "Score text=\"2\"");
            host.WaitFor(G + "/AllGamingScore/TwoPeople/Other", "Score text=\"2\"");
            host.WaitFor(G + "/LastResult/TwoPeople/All", "等待成绩结算", "Score text=\"等待结束\"");
            guest.Do("touch " + Ball + " GameRoot/Gaming2D/GameOverUp");
            host.WaitFor(G + "/LastResult/TwoPeople/All", "对战结果");
            // On the host's result, slot 2 holds the winner; the guest sees itself in slot 1 with
            // the win and its score.
            Assert.Contains("Win", host.Show(G + "/LastResult/TwoPeople/All/2"));
            Assert.DoesNotContain("Win", host.Show(G + "/LastResult/TwoPeople/All/1"));
            guest.WaitFor(G + "/LastResult/TwoPeople/All/1", "Win", "Score text=\"2\"", "t4-match-guest");
            guest.Do("click " + G + "/LastResult/Share");
            guest.WaitLog("Umeng.Analytics.Event 200012");
            // Again on one side offers a rematch invite to the other; accepting puts both back in
            // the room with the guest ready.
            host.Do("click " + G + "/LastResult/Again");
            guest.WaitFor(G + "/HavePeopleAgain", "ReceiveInvite");
            guest.Do("click " + G + "/HavePeopleAgain/ReceiveInvite");
            host.WaitFor(R + "/AllPlayer/Other/Player1", "t4-match-guest", "已准备");
        }
    }

    [Fact]
    public void RejectedRematchTurnsAgainIntoBackToRoomAndBackToHomeHandsTheRoomOver()
    {
        using (var host = SignIn("t4-reject-host"))
        using (var guest = SignIn("t4-reject-guest"))
        {
            StartMatch(host, guest);
            host.WaitLog(Started);
            guest.WaitLog(Started);
            host.Do("touch " + Ball + " GameRoot/Gaming2D/GameOverDown");
            guest.Do("touch " + Ball + " GameRoot/Gaming2D/GameOverDown");
            host.WaitFor(G + "/LastResult/TwoPeople/All", "对战结果");
            guest.WaitFor(G + "/LastResult/TwoPeople/All", "对战结果");
            guest.Do("click " + G + "/LastResult/Again");
            host.WaitFor(G + "/HavePeopleAgain", "RejectInvite");
            host.Do("click " + G + "/HavePeopleAgain/RejectInvite");
            var result = host.Show(G);
            Assert.DoesNotContain("HavePeopleAgain", result);
            // Rejecting closes the invite and changes the host's Again label.
            Assert.Contains("AgainText text=\"回到房间\"", result);
            host.Do("click " + G + "/LastResult/TwoPeople/BackToHome");
            host.WaitFor("Canvas", "LoginPanelMulti(Clone)");
            // The host leaving for home hands the room's HomeOwner slot to the guest.
            guest.WaitFor(R + "/AllPlayer/HomeOwner", "PlayerName text=\"t4-reject-guest\"");
        }
    }

    [Fact]
    public void PositionsOfTheOthersMoveTheirIconsAndOwnPositionGoesOut()
    {
        using (var host = SignIn("t4-pos-host"))
        using (var peer = new Peer(CreateRoom(host)))
        {
            host.WaitFor(R + "/AllPlayer/Other/Player1", "已准备");
            host.Do("click " + R + "/StartGameBtn");
            peer.Heard("startGame");
            // The peer's position moves the host's icon for the other player; the host's own
            // position comes back to the peer as a playerPos echo.
            peer.Echo("playerPos", new JObject { ["UserId"] = peer.Id, ["vx"] = 2.5, ["vy"] = 3, ["vz"] = 0 }.ToString());
            host.WaitFor("GameRoot/Gaming2D/AllPlayer/Other", "at=2.50,3.00");
            Assert.Contains("\"vx\":-1.5", peer.Heard("playerPos"));
        }
    }

    [Fact]
    public void InvitationLinkOnTheLoginPanelSignsInFirstThenJoinsItsRoom()
    {
        using (var host = SignIn("t4-link-host"))
        {
            var room = CreateRoom(host);
            using (var guest = new Game("t4-link-guest"))
            {
                guest.WaitFor("Canvas", "LoginPanelMulti(Clone)");
                guest.Do(Push(room));
                // Before sign-in the push only logs a prompt; the room is joined once the player
                // logs in.
                guest.WaitLog("先登录注册!");
                guest.Do("click " + L + "/AllStartGameBtn/MorePlay");
                guest.WaitFor(L + "/AllLoginBtn", "WeChat");
                guest.Do("click " + L + "/AllLoginBtn/WeChat");
                guest.WaitFor(R + "/RoomNumber", room);
                host.WaitFor(R + "/AllPlayer/Other/Player1", "t4-link-guest");
            }
        }
    }

    [Fact]
    public void LinkToAGoneRoomOffersANewOneAfterTheSavedPlayerSignsInAndASignedInPlayerJoinsAtOnce()
    {
        using (var host = SignIn("t4-relink-host"))
        {
            var room = CreateRoom(host);
            string data;
            using (var guest = SignIn("t4-relink-guest"))
            {
                guest.WaitFor("Canvas", "StartPanel(Clone)");
                guest.Do(Push("000000"));
                // The unused room number brings a join result of status 425 in the log and a
                // notice on the start panel.
                guest.WaitLog("roomJoineResult.status425");
                Assert.Contains("房间不存在", guest.Show(S + "/Prepare"));
                data = guest.DataDir;
            }
            // Same data folder, so the saved player signs in by itself. This time the gone room
            // brings a tip offering a new room, and a link to a live room joins at once.
            using (var guest = new Game("t4-relink-guest", data))
            {
                guest.Do(Push("000000"));
                guest.WaitFor(L + "/Tips", "房间已不存在\\n是否创建一个新的房间");
                guest.Do(Push(room));
                guest.WaitFor(R + "/RoomNumber", room);
            }
        }
    }

    [Fact]
    public void InvitationInARoomAsksForFiveSecondsThenLeavesAndJoins()
    {
        using (var host = SignIn("t4-ask-host"))
        using (var guest = SignIn("t4-ask-guest"))
        {
            var room = CreateRoom(host);
            var own = CreateRoom(guest);
            // The invitation panel waits about five seconds: at 4.5 s JoinBtn is there, and at 5.5
            // s it is gone while the guest stays in its own room.
            guest.Do(Push(room), "wait 4.5");
            Assert.Contains("JoinBtn", guest.Show(Share));
            guest.Do("wait 1");
            // "! no object" is the answer Show gets for a path that no longer exists.
            Assert.Contains("! no object", guest.Show(Share));
            Assert.Contains(own, guest.Show(R + "/RoomNumber"));
            guest.Do(Push(room), "wait 0.2", "click " + Share + "/JoinBtn");
            guest.WaitFor(R + "/RoomNumber", room);
            host.WaitFor(R + "/AllPlayer/Other/Player1", "t4-ask-guest");
            // Joining through the panel logs the analytics event with the invited join method.
            guest.WaitLog("Umeng.Analytics.Event 200004 {加入方式=受邀加入}");
        }
    }

    [Fact]
    public void InvitationDuringAMatchLeavesItForTheInvitingRoom()
    {
        using (var host = SignIn("t4-away-host"))
        using (var peer = new Peer(CreateRoom(host)))
        using (var inviter = new Peer())
        {
            host.WaitFor(R + "/AllPlayer/Other/Player1", "已准备");
            host.Do("click " + R + "/StartGameBtn");
            host.WaitFor("Canvas", "GamingPanel(Clone)");
            host.Do(Push(inviter.Room), "wait 0.2", "click " + Share + "/JoinBtn");
            host.WaitFor(R + "/RoomNumber", inviter.Room);
            // After leaving the match, no hoop named Circle remains at the top level of the scene.
            Assert.DoesNotMatch("(?m)^Circle ", host.Show());
        }
    }
}
