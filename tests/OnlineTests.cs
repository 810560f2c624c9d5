/*
 * Drives the game through sign-in, the multiplayer lobby, rooms, the leaderboard and the iPhone
 * build by sending click, type, wait and scroll commands to Game instances, then matching text
 * dumps of their UI trees and logs. Server state is seeded or read back directly over HTTP with
 * Call, so expected values such as best scores, the creation rate and rank order come from the
 * same server the game talks to. SignIn, CreateRoom and Join chain the usual steps. Two-player
 * tests run two Game instances side by side and alternate waits between them, so each sees the
 * other's actions. Every test uses its own t3- user names so their server records stay apart.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Sign-in, lobby, room, leaderboard and iOS, with their analytics events, against the server stand-in.</summary>
public class OnlineTests
{
    /// <summary>
    /// UI path prefixes of the login, lobby, room and leaderboard panels, from which every click
    /// and wait target below is built.
    /// </summary>
    const string L = "Canvas/LoginPanelMulti(Clone)";
    const string S = "Canvas/StartPanel(Clone)";
    const string R = "Canvas/RoomPanel(Clone)";
    const string K = "Canvas/RankingListPanel(Clone)";

    /// <summary>
    /// One client for all tests; Call blocks on .Result, so each request finishes before the test
    /// moves on.
    /// </summary>
    static readonly HttpClient Http = new HttpClient();

    /// <summary>
    /// Sends a GET when form is null and a form-encoded POST otherwise, then parses the body as
    /// JSON; the HTTP status is not checked, so a non-JSON body makes Parse throw.
    /// </summary>
    static JsonElement Call(string path, string form = null)
    {
        var url = Game.Server + path;
        var answer = form == null ? Http.GetAsync(url).Result
            : Http.PostAsync(url, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result;
        return JsonDocument.Parse(answer.Content.ReadAsStringAsync().Result).RootElement;
    }

    /// <summary>Signs the open id in over HTTP as the native side would, sets its best score, and returns the user.</summary>
    static JsonElement SeedBest(string from, string openId, int score)
    {
        // Values are concatenated without URL escaping, so openId and from must be plain
        // characters.
        var user = Call("/api/v1/user/login_by_open", "appKey=APP_KEY&openId=" + openId + "&from=" + from);
        // Needs the userId and token returned by the login call just above, so the login must come
        // first.
        Call("/api/v1/rank/update", "userId=" + user.GetProperty("userId") + "&token=" + user.GetProperty("token") + "&score=" + score);
        return user;
    }

    static Game SignIn(string user, string platform = "Android", string button = "WeChat")
    {
        var game = new Game(user, platform: platform);
        // Does not wait for the lobby; callers follow with their own WaitFor on StartPanel.
        game.Do("wait 3", "click " + L + "/AllStartGameBtn/MorePlay", "wait 0.5", "click " + L + "/AllLoginBtn/" + button);
        return game;
    }

    static string CreateRoom(Game host)
    {
        host.Do("click " + S + "/CreatRoomBtn");
        // Waits until a Text node with a text attribute appears under RoomNumber and takes its six
        // digits; if there are not six digits, the failed match yields an empty string.
        return Regex.Match(host.WaitFor(R + "/RoomNumber", "Text text=\""), "text=\"(\\d{6})\"").Groups[1].Value;
    }

    static void Join(Game guest, string room)
    {
        guest.Do("type " + S + "/Input " + room, "click " + S + "/JoinRoomBtn");
        // Seeing the room number inside the room panel confirms the join before the caller goes
        // on.
        guest.WaitFor(R + "/RoomNumber", room);
    }

    [Fact]
    public void WeChatSignInOpensLobbyWithTheServersBestScore()
    {
        // Stores best score 37 on the server under platform WeiXin before the game starts, so the
        // 37 later checked on the login panel's Best text must come from the server.
        SeedBest("WeiXin", "t3-signin", 37);
        using (var game = new Game("t3-signin"))
        {
            game.Do("wait 3", "click " + L + "/AllStartGameBtn/MorePlay");
            // The three platform buttons only show up once MorePlay has been pressed.
            game.WaitFor(L + "/AllLoginBtn", "WeChat", "QQ", "Microblog");
            game.Do("click " + L + "/AllLoginBtn/WeChat");
            game.WaitFor("Canvas", "StartPanel(Clone)", "CreatRoomBtn", "JoinRoomBtn");
            game.WaitLog("Umeng.Analytics.Event 100001 {平台=WeiXin}");
            // The game's own login response must report status 0.
            Assert.Contains("login {\"status\":0", game.Log);
            // Quitting the lobby returns to the login panel, where the seeded best score is
            // checked.
            game.Do("wait 1", "click " + S + "/Quit");
            game.WaitFor(L + "/ScoreMsg/Best", "Text text=\"37\"");
        }
    }

    [Fact]
    public void LobbyChecksRoomNumberShowsRefusalQuitsAndCreatesRoom()
    {
        using (var game = SignIn("t3-lobby"))
        {
            game.WaitFor("Canvas", "StartPanel(Clone)");
            game.Do("click " + S + "/JoinRoomBtn");
            // An empty room number is refused at once, so Show can read the message right away
            // without waiting.
            Assert.Contains("text=\"房间号不能为空\"", game.Show(S + "/Prepare"));
            // Five digits are refused locally as malformed; the 1.2-second waits keep one refusal
            // from overlapping the next.
            game.Do("wait 1.2", "type " + S + "/Input 12345", "click " + S + "/JoinRoomBtn");
            Assert.Contains("text=\"房间号输入有误\"", game.Show(S + "/Prepare"));
            game.Do("wait 1.2", "type " + S + "/Input 000000", "click " + S + "/JoinRoomBtn");
            // Six zeros pass the local check and are refused only after the server answers that
            // the room does not exist, so this case needs WaitFor.
            game.WaitFor(S + "/Prepare", "text=\"房间不存在\"");
            game.Do("wait 1.2", "click " + S + "/Quit");
            game.WaitFor("Canvas", "LoginPanelMulti(Clone)");
            game.Do("click " + L + "/AllStartGameBtn/MorePlay");
            game.WaitFor("Canvas", "StartPanel(Clone)");
            var room = CreateRoom(game);
            // The creator's own name and the start label show that the creator is seated as host.
            var tree = game.WaitFor(R, "PlayerName text=\"t3-lobby\"", "Text text=\"开  始\"");
            Assert.Matches("^\\d{6}$", room);
            Assert.Contains("Invite", tree);
            game.WaitLog("Umeng.Analytics.Event 200003");
            Assert.Contains("Umeng.Analytics.Event 200001", game.Log);
            // The rate logged with the creation event must equal the server's createRoomPercent
            // value, read back after the game has logged it.
            var rate = Call("/api/v1/gameData/createRoomPercent").GetProperty("per").GetString();
            Assert.Contains("Umeng.Analytics.Event 200003 {创建率=" + rate + "}", game.Log);
        }
    }

    [Fact]
    public void RoomShowsSeatsTogglesReadyKicksInvitesLetsLeaveAndStarts()
    {
        using (var host = SignIn("t3-room-host"))
        using (var guest = SignIn("t3-room-guest"))
        {
            host.WaitFor("Canvas", "StartPanel(Clone)");
            guest.WaitFor("Canvas", "StartPanel(Clone)");
            var room = CreateRoom(host);
            Join(guest, room);
            // The guest's view shows the host's name followed by its avatar nodes, and the guest's
            // button offers cancelling readiness; together with the host's view, this shows a
            // guest joins already marked ready.
            guest.WaitFor(R, "PlayerName text=\"t3-room-host\"\n      Contour\n        Border\n        Icon\n          IconImage sprite=", "Text text=\"取消准备\"");
            host.WaitFor(R + "/AllPlayer/Other/Player1", "PlayerName text=\"t3-room-guest\"", "IconImage sprite=", "Text text=\"已准备\"");
            // The join is logged as a self-join rather than one made through an invite.
            Assert.Contains("Umeng.Analytics.Event 200004 {加入方式=自主加入}", guest.Log);

            // The guest toggles ready off and clicks a seat border; no Remove button may appear in
            // the guest's view.
            guest.Do("click " + R + "/StartGameBtn", "click " + R + "/AllPlayer/Other/Player1/Contour/Border");
            Assert.DoesNotContain("Remove", guest.WaitFor(R, "Text text=\"准  备\""));
            host.WaitFor(R + "/AllPlayer/Other/Player1", "Text text=\"未准备\"");
            // With the guest not ready, the host's start is refused with a message instead of
            // starting the game.
            host.Do("click " + R + "/StartGameBtn");
            Assert.Contains("还有玩家没有准备!", host.Show(R + "/Prepare"));

            // The host selects the guest's seat and removes it; a kicked guest lands on the login
            // panel, not in the lobby.
            host.Do("click " + R + "/AllPlayer/Other/Player1/Contour/Border", "click " + R + "/AllPlayer/Other/Player1/Remove");
            guest.WaitFor("Canvas", "LoginPanelMulti(Clone)");
            // With only two players there is no Player2 seat; this is checked again after the
            // guest leaves by BackButton.
            host.WaitFor(R + "/AllPlayer/Other/Player2", "! no object");
            guest.Do("click " + L + "/AllStartGameBtn/MorePlay");
            guest.WaitFor("Canvas", "StartPanel(Clone)");
            Join(guest, room);
            // Leaving by BackButton returns the guest to the lobby, unlike a kick.
            guest.Do("click " + R + "/BackButton");
            guest.WaitFor("Canvas", "StartPanel(Clone)");
            host.WaitFor(R + "/AllPlayer/Other/Player2", "! no object");
            Join(guest, room);

            // After the third join, Player2 is an empty seat with Invite, and the rejoined guest
            // is ready again.
            host.WaitFor(R + "/AllPlayer/Other/Player2", "Invite");
            host.WaitFor(R + "/AllPlayer/Other/Player1", "Text text=\"已准备\"");
            host.Do("click " + R + "/AllPlayer/Other/Player2/Invite/AddPlayer");
            host.WaitLog("Umeng.Analytics.Event 200007");
            // The share must answer with code 0, and its link must carry the room number as id.
            Assert.Contains("Response_Share\",\"Contents\":\"{\\\"Code\\\":0}", host.Log);
            Assert.Contains("?id=" + room, host.Log);
            // Everyone is ready, so both players reach the game panel.
            host.Do("click " + R + "/StartGameBtn");
            host.WaitFor("Canvas", "GamingPanel(Clone)");
            guest.WaitFor("Canvas", "GamingPanel(Clone)");
        }
    }

    [Fact]
    public void LeaderboardRegistersNewPlayerListsTenAPageAsItScrollsAndOwnRow()
    {
        // One player at int.MaxValue always ranks first, and ten more at score 1 make sure there
        // are more than ten ranked players, so the list spans at least two pages of ten.
        var top = SeedBest("wx", "t3-rank-top", int.MaxValue);
        for (int i = 0; i < 10; i++)
        {
            SeedBest("wx", "t3-rank-" + i, 1);
        }
        // This game never signs in; opening the leaderboard registers the player, whose My row
        // then shows a numeric name and score 0.
        using (var game = new Game("t3-rank-new"))
        {
            game.Do("wait 3", "click " + L + "/AllStartGameBtn/RankingList");
            // Group 1 takes the My row's rank, the digits after two spaces, and group 2 its
            // numeric name, which is later looked up as a userId in the server list.
            var own = Regex.Match(game.WaitFor(K + "/My", "Name text="), "  (\\d+)\n(?:.*\n)*?.*Name text=\"(\\d+)\"\n.*Score text=\"0\"");
            Assert.True(own.Success);
            var list = game.Show(K + "/RankingList/GridLayoutPanel");
            // The lookahead keeps the match inside the first row, so rank 1 must be the
            // int.MaxValue player.
            Assert.Matches("Number text=\"1\"\n(?:(?!.*Number).*\n)*.*Name text=\"t3-rank-top\"\n.*Score text=\"" + int.MaxValue + "\"", list);
            Assert.Contains("Number text=\"10\"", list);
            Assert.DoesNotContain("Number text=\"11\"", list);
            // Scrolling to 0.5 must not load the second page yet; scrolling on to 0.1 must.
            game.Do("scroll " + K + "/RankingList 0.5");
            Assert.DoesNotContain("Number text=\"11\"", game.Show(K + "/RankingList/GridLayoutPanel"));

            game.Do("scroll " + K + "/RankingList 0.1");
            var rows = Regex.Matches(game.Show(K + "/RankingList/GridLayoutPanel"), "Number text=\"(\\d+)\"\n(?:.*\n)*?.*Score text=\"(\\d+)\"");
            // Reads the whole ranking in one 1000-row page as the reference order for the rows
            // shown.
            var ranks = Call("/api/v1/rank/list?page=1&pageSize=1000&userId=" + top.GetProperty("userId") + "&token=" + top.GetProperty("token")).GetProperty("data");
            // Two loaded pages give 20 rows, or fewer if the server holds fewer players.
            Assert.Equal(Math.Min(20, ranks.GetArrayLength()), rows.Count);
            for (int i = 0; i < rows.Count; i++)
            {
                Assert.Equal((i + 1).ToString(), rows[i].Groups[1].Value);
                Assert.Equal(ranks[i].GetProperty("score").GetString(), rows[i].Groups[2].Value);
            }
            int rank = 0;
            // Finds the new player's index in the server list; if the id is absent, the index runs
            // past the end and the test throws.
            while (ranks[rank].GetProperty("userId").GetString() != own.Groups[2].Value)
            {
                rank++;
            }
            Assert.Equal((rank + 1).ToString(), own.Groups[1].Value);
            game.Do("click " + K + "/BackToHomeBtn");
            game.WaitFor("Canvas", "LoginPanelMulti(Clone)");
        }
    }

    [Fact]
    public void IPhoneSignsInAndSharesThroughUMSocialAndRatesInTheStore()
    {
        // Registers the open id from qq first, so its userId is known for the ProfileSignIn log
        // line.
        var id = Call("/api/v1/user/login_by_open", "appKey=APP_KEY&openId=t3-ios&from=qq").GetProperty("userId").GetString();
        using (var game = new Game("t3-ios", platform: "IPhonePlayer"))
        {
            // The Like button must open the store's write-review page.
            game.Do("wait 3", "click " + L + "/LikeBG/LikeBtn");
            game.WaitLog("OpenURL https://apps.apple.com/app/id1000000000?action=write-review");
            game.Do("click " + L + "/AllStartGameBtn/MorePlay", "wait 0.5", "click " + L + "/AllLoginBtn/QQ");
            game.WaitFor("Canvas", "StartPanel(Clone)");
            game.WaitLog("Umeng.GA.ProfileSignIn " + id + " QQ");
            Assert.Contains("UMSocial.Authorize QQ uid=t3-ios", game.Log);
            var room = CreateRoom(game);
            game.Do("click " + R + "/AllPlayer/Other/Player1/Invite/AddPlayer");
            game.WaitLog("Umeng.Analytics.Event 200007");
            Assert.Matches("UMSocial.OpenShareWithImagePath .*url=.*\\?id=" + room, game.Log);
            // Sharing on iPhone goes through UMSocial with the room id in the url, and no
            // UnityInteractor.Recept line may appear.
            Assert.DoesNotContain("UnityInteractor.Recept", game.Log);
        }
    }

    // Rules and error paths under the tests above.

    [Theory]
    [InlineData("Android")]
    [InlineData("IPhonePlayer")]
    public void FailedPlatformSignInStaysOnLoginPanel(string platform)
    {
        // With an empty user the platform sign-in is expected to fail; the log line awaited
        // differs by platform, and afterwards the login panel must remain and no game login may be
        // sent.
        using (var game = SignIn("", platform))
        {
            game.WaitLog(platform == "Android" ? "Response_PlatformLogin" : "stCode: 0");
            game.Do("wait 1");
            var tree = game.Show("Canvas");
            Assert.Contains("LoginPanelMulti(Clone)", tree);
            Assert.DoesNotContain("StartPanel(Clone)", tree);
            Assert.DoesNotContain("login {", game.Log);
            // The panel stays usable: MorePlay brings the platform buttons back.
            game.Do("click " + L + "/AllStartGameBtn/MorePlay");
            game.WaitFor(L + "/AllLoginBtn", "WeChat");
        }
    }

    [Fact]
    public void IPhoneSignInWhoseServerCallFailsIsAnsweredAsAFailedLogin()
    {
        // Points the server URL head at an address where the sign-in request fails.
        var env = new Dictionary<string, string> { ["APPCONFIG_WEBURL_HEAD"] = "http://127.0.0.1:9" };
        using (var game = new Game("t3-ios-down", platform: "IPhonePlayer", env: env))
        {
            game.Do("wait 3", "click " + L + "/AllStartGameBtn/MorePlay", "wait 0.5", "click " + L + "/AllLoginBtn/QQ");
            // The failure must reach the game as a Response_PlatformLogin message carrying the
            // non-zero code awaited here.
            game.WaitLog("Response_PlatformLogin\",\"Contents\":\"{\\\"Code\\\":10001");
        }
    }

    [Fact]
    public void HostLeavingHandsRoomToGuestWhoCannotStartAlone()
    {
        using (var host = SignIn("t3-handover-host"))
        using (var guest = SignIn("t3-handover-guest"))
        {
            host.WaitFor("Canvas", "StartPanel(Clone)");
            guest.WaitFor("Canvas", "StartPanel(Clone)");
            var room = CreateRoom(host);
            Join(guest, room);
            host.WaitFor(R + "/AllPlayer/Other/Player1", "Text text=\"已准备\"");
            host.Do("click " + R + "/BackButton");
            host.WaitFor("Canvas", "StartPanel(Clone)");
            // HomeOwner now holds the guest, who gets the start label and an empty invitable seat.
            guest.WaitFor(R, "HomeOwner\n      PlayerName text=\"t3-handover-guest\"", "Text text=\"开  始\"", "Invite");
            guest.Do("click " + R + "/StartGameBtn");
            // Alone in the room, the new host's start is refused with a message to wait for other
            // players.
            Assert.Contains("等待其他玩家加入", guest.Show(R + "/Prepare"));
        }
    }

    [Fact]
    public void SignedInPlayerSeesOwnRankWithoutRegistering()
    {
        using (var game = SignIn("t3-rank-me"))
        {
            game.WaitFor("Canvas", "StartPanel(Clone)");
            game.Do("click " + S + "/Quit", "click " + L + "/AllStartGameBtn/RankingList");
            // A signed-in player's My row shows their own name rather than the numeric name given
            // on registration.
            game.WaitFor(K + "/My", "Name text=\"t3-rank-me\"");
        }
    }
}
