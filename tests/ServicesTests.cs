/*
 * Checks that a solo run and the promotion link log their analytics, URL and banner activity, by
 * driving whole game instances with commands and waiting on their logs.
 */
using System;
using Xunit;

public class ServicesTests
{
    const string Login = "Canvas/LoginPanelMulti(Clone)";
    const string Ball = "GameRoot/Gaming2D/PlayerBall";

    [Fact]
    public void SoloRunLogsGameStartAndReviveShownAndUsed()
    {
        using (var game = new Game())
        {
            game.WaitFor(Login, "OnePlay");
            game.Do("click " + Login + "/AllStartGameBtn/OnePlay", "wait 3.5", "tap");
            // Touching the ball to GameOverDown ends the run so the ads panel appears; the
            // revive-used event must not be logged until RebornBtn is clicked.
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
        // The Server is given the promotion URL and its Env goes to the game, whose login panel
        // then shows the link.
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
