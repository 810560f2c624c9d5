/*
 * Checks the login panel through the Game driver: saved scores, language and skins, settings,
 * level mode and the skin panel. Data writes a PlayerPrefs.json into a fresh folder before start,
 * and passing the same folder to a second Start is how tests check what was kept across a restart.
 * Flat collapses a shown tree into one line, so assertions can pin the order of nested nodes.
 * Level and Shot build the click and touch commands for level play.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The login panel, its settings, level mode and skins.</summary>
public class LoginPanelTests
{
    const string P = "Canvas/LoginPanelMulti(Clone)";
    const string Set = P + "/AllSetPanel";
    const string L = P + "/AllLevePanel";
    const string G = P + "/AllLeveGamingPanel";
    const string S = P + "/SkinPanel";

    // The shown tree as one line, names and values joined by '|', so nesting reads as order.
    static string Flat(string tree)
    {
        // For example, the lines "  A" and "    B text=\"1\"" become A|B text="1"; blank lines are
        // dropped, and Trim also removes a trailing carriage return.
        return string.Join("|", tree.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
    }

    static string Data(string prefs)
    {
        var dir = Directory.CreateTempSubdirectory("game-").FullName;
        // The test's raw JSON becomes the prefs file that the game reads from its data folder at
        // start.
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), prefs);
        return dir;
    }

    static Game Start(string data = null)
    {
        var game = new Game(data: data);
        // SetBtn appearing under the panel means the panel is ready for clicks.
        game.WaitFor(P, "SetBtn");
        return game;
    }

    static string Level(int n)
    {
        // The #n suffix picks among same-named level clones; Level(1) names the first.
        return "click " + L + "/AllLeve/GridLayoutGroup/LevePrefb(Clone)#" + n + "/LeveBtn";
    }

    static string[] Shot(string hoop)
    {
        // The player enters the hoop's top collider and then its bottom one, the order of a clean
        // shot.
        return new[] { "touch " + G + "/Player " + G + "/" + hoop + "/CircleUp/ColliderUp", "touch " + G + "/Player " + G + "/" + hoop + "/CircleUp/ColliderDown" };
    }

    [Fact]
    public void StartShowsSavedScoresLanguageAndSkinThenSignsSavedPlayerInAgain()
    {
        // mySet is a JSON string nested inside the JSON file, hence the double escaping.
        var data = Data("{\"LocalThisScore\": 7, \"LocalHigestScore\": 12, \"mySet\": \"{\\\"language\\\":\\\"Chinese\\\"}\"}");
        using (var game = Start(data))
        {
            var panel = Flat(game.Show(P));
            Assert.Contains("Title sprite=5-24-1", panel);
            Assert.Contains("LastTime text=\"上局得分\"|Text text=\"7\"|Best text=\"最高分\"|Text text=\"12\"", panel);
            Assert.Contains("BallAni|Wing0 sprite=Wing1|Wing1 sprite=Wing1|Ball sprite=Ball1", panel);
            game.WaitLog("InteractionType_Request_Initialize");
            game.Do("click " + P + "/AllStartGameBtn/MorePlay", "click " + P + "/AllLoginBtn/WeChat");
            game.WaitFor("Canvas", "StartPanel(Clone)");
            game.Quit();
        }
        using (var game = Start(data))
        {
            // On the second start the saved player is signed in with no login click, so only
            // MorePlay is needed to reach the start panel.
            game.WaitLog("login {\"status\":0");
            game.Do("click " + P + "/AllStartGameBtn/MorePlay");
            game.WaitFor("Canvas", "StartPanel(Clone)");
        }
    }

    [Fact]
    public void SettingsSwitchSoundVibrationAndLanguageAndKeepThemAfterRestart()
    {
        var data = Directory.CreateTempSubdirectory("game-").FullName;
        using (var game = Start(data))
        {
            game.Do("click " + P + "/SetBtn");
            // The default settings have sound and vibration on, with English selected and Chinese
            // off.
            Assert.Contains("SoundOn|SoundBtn|Shake|ShakeOn|ShakeBtn|ChineseBg|ChineseBtn|Off|EnglishBg|EnglishBtn|On", Flat(game.Show(Set)));
            game.Do("click " + Set + "/Sound/SoundBtn", "click " + Set + "/Shake/ShakeBtn", "click " + Set + "/ChineseBg/ChineseBtn");
            var panel = Flat(game.Show(P));
            // Chinese keeps title sprite 5-24-1 and Chinese labels; switching to English after the
            // restart changes the title to sprite 18 and the Solo label.
            Assert.Contains("Title sprite=5-24-1", panel);
            Assert.Contains("LastTime text=\"上局得分\"", panel);
            Assert.Contains("SoundOff|SoundBtn|Shake|ShakeOff|ShakeBtn|ChineseBg|ChineseBtn|On|EnglishBg|EnglishBtn|Off", panel);
            game.Quit();
        }
        using (var game = Start(data))
        {
            Assert.Contains("Title sprite=5-24-1", game.Show(P));
            game.Do("click " + P + "/SetBtn");
            Assert.Contains("SoundOff|SoundBtn|Shake|ShakeOff|ShakeBtn|ChineseBg|ChineseBtn|On", Flat(game.Show(Set)));
            game.Do("click " + Set + "/EnglishBg/EnglishBtn");
            var panel = Flat(game.Show(P));
            Assert.Contains("Title sprite=18", panel);
            Assert.Contains("OnePlay text=\"Solo\"", panel);
        }
    }

    [Fact]
    public void LevelOneIsPlayedToItsWinAndAMissedHoopOffersRetry()
    {
        using (var game = Start())
        {
            game.Do("click " + P + "/AllStartGameBtn/LevelPattern");
            // Only level 1 lacks BGLock; levels 2 and 3 start locked.
            Assert.Contains("LevePrefb(Clone)|LeveNumber text=\"1\"|LeveBtn|LevePrefb(Clone)|BGLock|LeveNumber text=\"2\"|LeveBtn|LevePrefb(Clone)|BGLock|LeveNumber text=\"3\"", Flat(game.Show(L)));
            game.Do(Level(1));
            Assert.Contains("ChallengeText text=\"Challenge 1\"|UnlockingCondition text=\"Make 2 clean shots\"", Flat(game.Show(L + "/AllLevelPanelTips")));
            game.Do("click " + L + "/AllLevelPanelTips/OKBtn", "tap");
            // Three clean shots, more than the target of two, then LevelOverPrefab ends the run as
            // a win.
            game.Do(Shot("1001").Concat(Shot("1002")).Concat(Shot("1003")).ToArray());
            game.Do("touch " + G + "/Player " + G + "/LevelOverPrefab", "wait 0.5");
            Assert.Contains("AcquireNewSkinTips(Clone)|Icon0 sprite=CircleUp3|Icon1 sprite=CircleDown3|UnlockingConditionText text=\"New skin unlocked\"|UnlockingCondition text=\"Levels passed: 1\"", Flat(game.Show("Canvas")));
            // After 2 s the win closes the playing panel and the tips panel.
            game.Do("wait 2");
            var after = game.Show(P);
            Assert.DoesNotContain("AllLeveGamingPanel", after);
            Assert.DoesNotContain("AllLevelPanelTips", after);
            // This time the run has no shot and never reaches LevelOverPrefab, so after the wait
            // the tips panel offers a retry.
            game.Do(Level(1), "click " + L + "/AllLevelPanelTips/OKBtn", "tap", "wait 2.5");
            Assert.Contains("challengeText text=\"Retry\"", game.Show(L + "/AllLevelPanelTips"));
        }
    }

    [Fact]
    public void SkinsShowTabsLocksAndProgressAndThePickedBallIsPlayedAndKept()
    {
        const string Balls = S + "/AllTogglePanel/BaskBallTog/AllSkin/GridLayoutGroup";
        // endlessModeTimes of 1 alone leaves Ball3 unlocked, while Ball2 stays locked behind a
        // best score of 20.
        var data = Data("{\"mySet\": \"{\\\"endlessModeTimes\\\":1}\"}");
        using (var game = Start(data))
        {
            game.Do("click " + P + "/SkinBg/SkinBtn");
            var tabs = Flat(game.Show(S + "/AllTogglePanel"));
            Assert.Contains("BaskBallTog toggle=on|Line|AllSkin|GridLayoutGroup|SkinPrefb(Clone)|Icon0 sprite=Ball1|BeBorder|SkinBtn|SkinPrefb(Clone)|Icon0 sprite=Ball2|LockImage|SkinBtn|SkinPrefb(Clone)|Icon0 sprite=Ball3|SkinBtn|CircleTog toggle=off|AllSkin|WingTog toggle=off", tabs);
            game.Do("click " + Balls + "/SkinPrefb(Clone)#2/SkinBtn");
            var locked = Flat(game.Show(S));
            Assert.Contains("SkinPanelTips|Icon0 sprite=Ball2|UnlockingConditionText|UnlockingCondition text=\"Best score reaches 20 points\"|AlreadyCount text=\"（0/20）\"", locked);
            // Clicking a locked skin opens its tip but keeps Ball1 selected.
            Assert.Contains("Icon0 sprite=Ball1|BeBorder", locked);
            game.Do("click " + S + "/SkinPanelTips/CancelBtn", "click " + S + "/AllTogglePanel/CircleTog");
            Assert.Contains("BaskBallTog toggle=off|AllSkin|CircleTog toggle=on|Line|AllSkin|GridLayoutGroup|SkinPrefb(Clone)|Icon0 sprite=CircleUp1", Flat(game.Show(S + "/AllTogglePanel")));
            game.Do("click " + S + "/AllTogglePanel/BaskBallTog", "click " + Balls + "/SkinPrefb(Clone)#3/SkinBtn", "click " + S + "/BackBtn");
            Assert.Contains("Ball sprite=Ball3", game.Show(P + "/SkinBg"));
            game.Do("click " + P + "/AllStartGameBtn/OnePlay", "wait 1");
            // The picked Ball3 also dresses the ball in the endless run.
            Assert.Contains("PlayerBall sprite=Ball3", game.Show("GameRoot"));
            game.Quit();
        }
        using (var game = Start(data))
        {
            Assert.Contains("Ball sprite=Ball3", game.Show(P + "/SkinBg"));
        }
    }

    // Sound and vibration off silence play, not only the settings panel's icons.
    [Fact]
    public void SoundAndVibrationOffSilenceACleanShot()
    {
        using (var game = Start())
        {
            game.Do("click " + P + "/AllStartGameBtn/LevelPattern", Level(1), "click " + L + "/AllLevelPanelTips/OKBtn", "tap");
            game.Do(Shot("1001"));
            // With sound and vibration on, a clean shot creates an AudioSource and logs a
            // vibration.
            Assert.Contains("AudioSource at=", game.Show("AudioSource"));
            game.WaitLog("Vibrate");
            game.Do("touch " + G + "/Player " + G + "/DeathLineUp", "wait 2.5");
            game.Do("click " + P + "/SetBtn", "click " + Set + "/Sound/SoundBtn", "click " + Set + "/Shake/ShakeBtn", "click " + Set);
            game.Do(Level(1), "click " + L + "/AllLevelPanelTips/OKBtn", "tap");
            game.Do(Shot("1001"));
            Assert.DoesNotContain("AudioSource at=", game.Show("AudioSource"));
            game.Do("wait 0.5");
            // Show waits for everything the second shot caused. One Vibrate line in total means
            // the second shot, taken with vibration off, did not vibrate.
            game.Show(L);
            Assert.Single(Regex.Matches(game.Log, "Vibrate"));
        }
    }

    // Passing a locked level unlocks it only when the run made its target of clean shots.
    [Fact]
    public void LockedLevelUnlocksOnlyWhenWonWithItsCleanShots()
    {
        const string Two = L + "/AllLeve/GridLayoutGroup/LevePrefb(Clone)#2";
        using (var game = Start())
        {
            game.Do("click " + P + "/AllStartGameBtn/LevelPattern", Level(2), "click " + L + "/AllLevelPanelTips/OKBtn", "tap");
            // Two clean shots on level 2 fall short of its target, so the win leaves the lock in
            // place; three shots below lift it.
            game.Do(Shot("2001").Concat(Shot("2002")).Append("touch " + G + "/Player " + G + "/LevelOverPrefab").Append("wait 2.5").ToArray());
            Assert.Contains("BGLock", game.Show(Two));
            game.Do(Level(2), "click " + L + "/AllLevelPanelTips/OKBtn", "tap");
            game.Do(Shot("2001").Concat(Shot("2002")).Concat(Shot("2003")).Append("touch " + G + "/Player " + G + "/LevelOverPrefab").Append("wait 2.5").ToArray());
            Assert.DoesNotContain("BGLock", game.Show(Two));
        }
    }

    // Level mode plays an ad on the third run, then counts three runs again.
    [Fact]
    public void LevelAdComesOnTheThirdRunAndItsCountStartsAgain()
    {
        using (var game = Start())
        {
            game.Do("click " + P + "/AllStartGameBtn/LevelPattern", Level(1));
            for (int run = 1; run <= 4; run++)
            {
                // Each run dies at once on the upper death line. The ad count goes to one on run 3
                // and stays at one on run 4, as the count starts again.
                game.Do("click " + L + "/AllLevelPanelTips/OKBtn", "tap", "touch " + G + "/Player " + G + "/DeathLineUp", "wait 2.5");
                // Show waits for the run's commands to finish before the log is counted.
                game.Show(L);
                Assert.Equal(run < 3 ? 0 : 1, Regex.Matches(game.Log, "Activity played").Count);
            }
        }
    }

    // A level win unlocks the level-passing circle skin; once picked it dresses the reused hoops.
    [Fact]
    public void CircleSkinUnlockedByALevelDressesTheNextLevelsHoops()
    {
        const string Circles = S + "/AllTogglePanel/CircleTog";
        using (var game = Start())
        {
            game.Do("click " + P + "/AllStartGameBtn/LevelPattern", Level(1), "click " + L + "/AllLevelPanelTips/OKBtn", "tap");
            // Reaching LevelOverPrefab with no shot at all is enough to unlock the level-passing
            // circle skin.
            game.Do("touch " + G + "/Player " + G + "/LevelOverPrefab", "wait 2.5", "click " + L + "/BackBtn");
            game.Do("click " + P + "/SkinBg/SkinBtn", "click " + Circles, "click " + Circles + "/AllSkin/GridLayoutGroup/SkinPrefb(Clone)#3/SkinBtn");
            Assert.Contains("Icon0 sprite=CircleUp3|Icon1 sprite=CircleDown3|BeBorder|SkinBtn", Flat(game.Show(Circles)));
            game.Do("click " + S + "/BackBtn", "click " + P + "/AllStartGameBtn/LevelPattern", Level(1), "click " + L + "/AllLevelPanelTips/OKBtn");
            // When the level opens, hoop 1001 wears the picked skin's up and down sprites.
            Assert.Contains("1001|CircleUp sprite=CircleUp3|CircleDown sprite=CircleDown3", Flat(game.Show(G)));
        }
    }
}
