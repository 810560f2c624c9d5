/*
 * Plays the single-player endless mode by sending the ball's contacts directly as touch commands.
 * StartRun opens a run and frees the ball. Pass scores a hoop by entering its top collider and
 * then its bottom one. Die touches the lower death line and waits for the death panel. The tests
 * check the countdown, the hoop layout, scoring and combos, rim and from-below faults, a best
 * score kept in the data folder, revive, skip, and when ads play.
 */
using System.Text.RegularExpressions;
using Xunit;

public class EndlessTests
{
    const string Login = "Canvas/LoginPanelMulti(Clone)";
    const string Gaming = "Canvas/GamingPanel(Clone)";
    const string Result = "Canvas/GamingPanel(Clone)/LastResult/SinglePanel";
    const string Ads = "Canvas/AdsPanel(Clone)/Content";
    const string Ball = "GameRoot/Gaming2D/PlayerBall";

    /// <summary>
    /// ColliderUp then ColliderDown is the order of a ball dropping through the hoop from above,
    /// which counts as a clean score; the reverse order is a fault.
    /// </summary>
    static string[] Pass(string hoop)
    {
        return new[] { "touch " + Ball + " " + hoop + "/CircleUp/ColliderUp", "touch " + Ball + " " + hoop + "/CircleUp/ColliderDown" };
    }

    // Opens the endless mode from the login panel; the countdown runs 3 s, then a tap frees the ball.
    static void StartRun(Game game)
    {
        game.WaitFor(Login, "OnePlay");
        game.Do("click " + Login + "/AllStartGameBtn/OnePlay", "wait 3.5", "tap");
    }

    static void Die(Game game)
    {
        // The 2.5 s wait lets the death panel appear before the caller's next Show reads it.
        game.Do("touch " + Ball + " GameRoot/Gaming2D/GameOverDown", "wait 2.5");
    }

    [Fact]
    public void EndlessRunCountsDownScrollsHoopsScoresCombosAndEndsOnDeathLine()
    {
        using (var game = new Game())
        {
            game.WaitFor(Login, "OnePlay");
            game.Do("click " + Login + "/AllStartGameBtn/OnePlay", "wait 0.2");
            Assert.Contains("Text text=\"3\"", game.Show(Gaming + "/Time"));
            // Before the tap the first two hoops sit at their start positions; after the first one
            // is scored it leaves 2.30,1.00, as checked below.
            Assert.Contains("Circle at=2.30,1.00", game.Show("Circle"));
            Assert.Contains("Circle at=7.10,1.00", game.Show("Circle#2"));
            game.Do("wait 3.3", "tap");
            game.Do(Pass("Circle"));
            game.Do(Pass("Circle#2"));
            game.Do("wait 0.1");
            var panel = game.Show(Gaming);
            // Score 5 is 2 for the first clean hoop plus 3 for the second in the combo; a single
            // pass scores 2, as other tests show.
            Assert.Contains("Score text=\"5\"", panel);
            Assert.Contains("Count text=\"X3\"", panel);
            Assert.DoesNotContain("Text", game.Show(Gaming + "/Time"));
            Assert.Contains("Fireball(Clone)", game.Show(Ball));
            var hoop = game.Show("Circle");
            Assert.Contains("CircleUpBeHit", hoop);
            Assert.DoesNotContain("Circle at=2.30,1.00", hoop);
            Die(game);
            // The death panel carries the run's score, unchanged by dying.
            Assert.Contains("Score text=\"5\"", game.Show(Ads));
        }
    }

    [Fact]
    public void RimOfAnotherHoopEndsTheComboButTheScoredHoopsRimDoesNot()
    {
        using (var game = new Game())
        {
            StartRun(game);
            game.Do(Pass("Circle"));
            game.Do("touch " + Ball + " Circle", "wait 0.1");
            game.Do(Pass("Circle#2"));
            game.Do("touch " + Ball + " Circle#3");
            game.Do(Pass("Circle#3"));
            game.Do("wait 0.1");
            var panel = game.Show(Gaming);
            // 6 = 2 + 3 + 1. Touching Circle's own rim after it scored keeps the combo. Touching
            // Circle#3's rim before passing it ends the combo, so that pass scores 1 and the
            // Fireball is gone.
            Assert.Contains("Score text=\"6\"", panel);
            Assert.Contains("Count text=\"X3\"", panel);
            Assert.DoesNotContain("Fireball(Clone)", game.Show(Ball));
        }
    }

    [Theory]
    [InlineData("missed hoop")]
    [InlineData("entered from below")]
    public void RunEndsOnA(string fault)
    {
        using (var game = new Game())
        {
            StartRun(game);
            // A missed hoop is left to scroll past over 5 s, and entering from below touches
            // ColliderDown alone. Both end the run with no points.
            if (fault == "missed hoop")
            {
                game.Do("wait 5");
            }
            else
            {
                game.Do("touch " + Ball + " Circle/CircleUp/ColliderDown", "wait 2.5");
            }
            Assert.Contains("Score text=\"0\"", game.Show(Ads));
        }
    }

    [Fact]
    public void BeatingTheBestShowsNewRecordAndTheBestIsKeptAcrossARestart()
    {
        // The data folder outlives the first game, so the second start reads the best score that
        // the first one saved.
        string data;
        using (var game = new Game())
        {
            data = game.DataDir;
            StartRun(game);
            game.Do(Pass("Circle"));
            Die(game);
            // Skip and Again restart the run in the same process; the best score is now 2.
            game.Do("click " + Ads + "/SkipBtn", "click " + Result + "/Again", "wait 3.5", "tap");
            game.Do(Pass("Circle"));
            game.Do(Pass("Circle#2"));
            // NewRecord switches to sprite 02 mid-run once the score of 5 passes the best of 2;
            // the result panel then shows sprite 12.
            Assert.Contains("NewRecord sprite=02", game.Show(Gaming));
            Die(game);
            game.Do("click " + Ads + "/SkipBtn");
            var result = game.Show(Result);
            Assert.Matches(new Regex("ThisScore text=\"[^\"]*\"\\s+Text text=\"5\""), result);
            // The highest-score slot on this result still reads the old best of 2, next to this
            // run's 5.
            Assert.Matches(new Regex("HigestScore text=\"[^\"]*\"\\s+Text text=\"2\""), result);
            Assert.Contains("NewRecord sprite=12", result);
            game.Do("click " + Result + "/BackBtn");
            game.WaitFor(Login, "OnePlay");
        }
        using (var game = new Game(data: data))
        {
            var scores = game.WaitFor(Login + "/ScoreMsg", "Best");
            Assert.Matches(new Regex("Best text=\"[^\"]*\"\\s+Text text=\"5\""), scores);
        }
    }

    [Fact]
    public void DeathOffersReviveThatContinuesTheRunThenTheResultShowsScoresAndNewSkins()
    {
        using (var game = new Game())
        {
            StartRun(game);
            game.Do(Pass("Circle"));
            Die(game);
            var offer = game.Show(Ads);
            Assert.Contains("Score text=\"2\"", offer);
            // The revive offer shows the score so far together with a countdown text.
            Assert.Contains("Time text=\"（14）\"", offer);
            game.Do("click " + Ads + "/RebornBtn", "wait 0.5");
            var panel = game.Show("Canvas");
            Assert.DoesNotContain("AdsPanel", panel);
            // Reviving keeps the score of 2 and restarts the 3 s countdown.
            Assert.Contains("Text text=\"3\"", panel);
            Assert.Contains("Score text=\"2\"", panel);
            game.Do("wait 3.5", "tap");
            game.Do(Pass("Circle"));
            Die(game);
            var result = game.Show("Canvas");
            Assert.DoesNotContain("AdsPanel", result);
            // The best was 0 before this run, yet no NewRecord shows, although 5 becomes the best
            // on the login panel.
            Assert.DoesNotContain("NewRecord", result);
            Assert.Matches(new Regex("ThisScore text=\"[^\"]*\"\\s+Text text=\"5\""), result);
            // The first finished run brings the new-skin tip, showing Ball3.
            Assert.Contains("AcquireNewSkinTips(Clone)", result);
            Assert.Contains("Icon0 sprite=Ball3", result);
            game.Do("click " + Result + "/BackBtn");
            var login = game.WaitFor(Login, "OnePlay");
            Assert.Matches(new Regex("Best text=\"[^\"]*\"\\s+Text text=\"5\""), login);
        }
    }

    [Fact]
    public void SkipGivesTheResultAndAgainStartsAFreshRun()
    {
        using (var game = new Game())
        {
            StartRun(game);
            game.Do(Pass("Circle"));
            Die(game);
            game.Do("click " + Ads + "/SkipBtn");
            var result = game.Show("Canvas");
            Assert.DoesNotContain("AdsPanel", result);
            Assert.Matches(new Regex("ThisScore text=\"[^\"]*\"\\s+Text text=\"2\""), result);
            Assert.Matches(new Regex("HigestScore text=\"[^\"]*\"\\s+Text text=\"0\""), result);
            game.Do("click " + Result + "/Again", "wait 0.2");
            var again = game.Show(Gaming);
            Assert.DoesNotContain("LastResult", again);
            Assert.Contains("Text text=\"3\"", again);
            Assert.Contains("Score text=\"0\"", again);
        }
    }

    [Fact]
    public void ThirdDeathPlaysAnAdBeforeTheReviveOffer()
    {
        using (var game = new Game())
        {
            StartRun(game);
            // Two deaths are skipped and restarted with Again, and no ad plays for either of them.
            for (int death = 1; death <= 2; death++)
            {
                Die(game);
                game.Do("click " + Ads + "/SkipBtn", "click " + Result + "/Again", "wait 3.5", "tap");
            }
            // Show returns only after every earlier command ran, so the log below is complete.
            game.Show(Gaming);
            Assert.DoesNotMatch("Activity played (Interstitiwis|ShortVideo)Resp", game.Log);
            Die(game);
            Assert.Contains("RebornBtn", game.Show(Ads));
            // The third death plays one ad of either kind before the revive offer appears.
            Assert.Matches("Activity played (Interstitiwis|ShortVideo)Resp", game.Log);
        }
    }
}
