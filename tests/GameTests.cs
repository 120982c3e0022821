/*
 * Plays levels through the Play helpers and checks what a run leaves behind: UI texts, which
 * objects are shown, transforms, audio, PlayerPrefs and the log. Song(n, scored) sets up a scored
 * or practice run of song n. Run feeds a script of timed commands such as wait, touch x y, lift,
 * click, press and release. Notes(n) builds such a script, which can be joined with further
 * commands. Assertions after a Run read the state at the end of that script, so each test's waits
 * decide what has happened by then.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class GameTests
{
    [Fact]
    public void AScoredRunCapturesHeldNotesAndDrivesTheEffects()
    {
        Song(1, scored: true);
        Run(Notes(12));
        Assert.Equal(50.05f, FailBar, 2);
        Assert.True(int.Parse(Text("Score")) > 0);
        // n caught notes show (n - 1)x: 12 notes give 11x here, and 3 notes give 2x in the miss
        // test.
        Assert.Equal("11x", Text("Combo"));
        Assert.True(Shown("Flare_1"));
        Assert.False(Shown("Smoke_1"));
        Assert.True(Get<Transform>("ProgressMoon").eulerAngles.y < 0);
        Assert.True(Shown("BeatLine"));
        Assert.True(Shown("Ripple"));
        Assert.True(Get<Transform>("Lane_D").eulerAngles.z > 0);
        // Progress counts notes against the level's 36: 12 / 36 ≈ 0.333, and the 36-note run
        // further down reaches 1.
        Assert.Equal(12 / 36f, Get<ManagerScript>("GameManager").GetLevelProgress(), 3);
        Assert.Equal(2.64f + 12 * 0.4f - 0.18f, Get<Transform>("MainCamera").position.z, 1);
    }

    [Fact]
    public void ADeviceThatWritesDecimalsWithACommaReadsTheChartsAlike()
    {
        AScoredRunCapturesHeldNotesAndDrivesTheEffects();
        string score = Text("Score");
        // The same run is played first under the default culture and then with comma decimals, and
        // both must end on the same score, so the chart's decimals have to be read alike under
        // both.
        WithCommaDecimals(AScoredRunCapturesHeldNotesAndDrivesTheEffects);
        Assert.Equal(score, Text("Score"));
    }

    [Fact]
    public void AMissCostsTwoResetsTheComboMarksItAndQuietensTheSong()
    {
        Song(1, scored: true);
        Run(Notes(3));
        Assert.Equal("2x", Text("Combo"));
        Run("wait 0.6");
        Assert.Contains("\n48\n", Log.ToString());
        Assert.Equal("", Text("Combo") ?? "");
        Assert.True(Shown("Missed"));
        Assert.Equal(0.025f, Song().volume);
    }

    [Fact]
    public void TheComboStopsAtEighty()
    {
        string chart = Path.Combine(Application.dataPath, "Resources", "Long.txt");
        File.WriteAllText(chart, "Long\nTempo: 120\n" + string.Join("\n", Enumerable.Range(0, 90).Select(i => $"A {2 + 0.2 * i} 1")));
        Menu();
        Get<Manager_NotDestroyed>("Manager_ND").songNames = new[] { "Long" };
        // The chart has 90 notes, one every 0.2 s from 2 s to 19.8 s, and the touch is never
        // lifted. The 30 s wait covers them all, yet the combo is expected to end on 79x.
        Run("click Play\nwait 3.1\nclick Song_1\nwait 0.05\ntouch 220 480\nwait 30");
        File.Delete(chart);
        Assert.Equal("79x", Text("Combo"));
    }

    [Fact]
    public void ATouchAwayFromNotesIsTooEarlyAndCostsOne()
    {
        Song(1, scored: true);
        // Seven frames of touch meet one pass of the fail bar's loop.
        Run("wait 1\ntouch 220 480\nwait 0.1167\nlift");
        Assert.True(Shown("TooEarly"));
        Run("wait 0.5");
        // The logged bar values must run 50.05, then 49, then climb again in 0.05 steps, and never
        // reach 50.1 in the half second that follows.
        Assert.Contains("\n50.05\n49\n49.05\n49.1\n", Log.ToString());
        Assert.DoesNotContain("50.1", Log.ToString());
    }

    [Fact]
    public void ATouchOnTheFirstPassEndsTheRunAtOnce()
    {
        Menu();
        // The first start stores CoinMode 0, which the menu tests call practice mode; 1 here gives
        // a scored run.
        PlayerPrefs.SetFloat("CoinMode", 1);
        // No wait falls between choosing the song and the touch, so the touch lands on the run's
        // first pass.
        Run("click Play\nwait 0.1\nclick Song_1\ntouch 220 480\nwait 0.3");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void APracticeRunWaitsAtEachNoteUntilAButtonIsHeld()
    {
        Song(1, scored: false);
        Run("wait 6");
        Assert.Equal(2.61f, Get<Transform>("MainCamera").position.z, 2);
        Assert.False(Song().isPlaying);
        Assert.True(Shown("PracticeMode"));
        Assert.False(Shown("FailBar"));
        Run("touch 220 480\nwait 0.3");
        Assert.True(Song().isPlaying);
        Assert.True(int.Parse(Text("Score")) > 0);
        Run("lift\nwait 1");
        Assert.InRange(Get<Transform>("MainCamera").position.z, 3.01f, 3.03f);
    }

    [Fact]
    public void TheFailBarRunningOutEndsAScoredRun()
    {
        Song(1, scored: true);
        Run("wait 25");
        Assert.True(Shown("GameOverMenu"));
        Assert.False(Song().isPlaying);
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        // Run returns what was written to the console, and leaving the game-over menu shows an ad.
        Assert.Contains("An ad was shown.", Run("click Menu\nwait 0.1"));
        Assert.True(Shown("BackFromSongs"));
    }

    [Fact]
    public void ACompletedLevelKeepsItsBestAndCountsUpScoreHighScoreAndCoins()
    {
        Song(1, scored: true);
        Run(Notes(36) + "wait 5");
        string score = Text("Score");
        Assert.Equal("SCORE\n" + score, Text("CurrentScore"));
        Assert.Equal("HIGH SCORE\n" + score, Text("HighestScore"));
        Assert.Equal("COINS\n16", Text("GainedCoins"));
        Assert.Equal(100.1f, PlayerPrefs.GetFloat("Fail Bar Percentage_1"), 2);
        Assert.Equal(int.Parse(score), PlayerPrefs.GetInt("High Score_Canon"));
        Assert.Equal(16, PlayerPrefs.GetFloat("CoinsFromLevel_1"));
        Assert.Equal(1, Get<ManagerScript>("GameManager").GetLevelProgress());
    }

    [Fact]
    public void AHigherEarlierScoreStaysTheHighScore()
    {
        Song(1, scored: true);
        PlayerPrefs.SetInt("High Score_Canon", 99999);
        Run(Notes(36) + "wait 5");
        Assert.Equal("HIGH SCORE\n99999", Text("HighestScore"));
    }

    [Fact]
    public void CoinsFollowTheStarsAndWhetherTheLevelIsFree()
    {
        Menu();
        var manager = Get<Manager_NotDestroyed>("Manager_ND");
        // The second argument picks the level's key. Level 6 carries a cost in the menu tests
        // while level 3 does not, which is the free-or-paid split the test's name refers to.
        manager.CoinDistrubution(2, 3);
        manager.CoinDistrubution(3, 6);
        Assert.Equal(26, PlayerPrefs.GetFloat("CoinsFromLevel_3"));
        Assert.Equal(320, PlayerPrefs.GetFloat("CoinsFromLevel_6"));
    }

    [Fact]
    public void EscapePausesAndThePauseMenuResumesRestartsAndExits()
    {
        Song(1, scored: true);
        Run("wait 1\npress Escape\nwait 0.1\nrelease Escape");
        Assert.True(Shown("PauseMenu"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        Run("click Resume\nwait 0.1");
        Assert.False(Shown("PauseMenu"));
        Assert.Equal(1, Time.timeScale);
        Run("press Escape\nwait 0.1\nrelease Escape\nclick Restart\nwait 0.1");
        Assert.Equal("Game", Scene);
        Assert.False(Shown("PauseMenu"));
        Assert.Equal(1, Time.timeScale);
        Run("press Escape\nwait 0.1\nrelease Escape\nclick Exit\nwait 0.1");
        Assert.Equal("Menu", Scene);
        Assert.True(Shown("BackFromSongs"));
    }

    [Fact]
    public void TheGameTutorialShowsOnTheFirstPlayOnly()
    {
        Song(1, scored: false);
        Run("wait 2.1");
        Assert.StartsWith("The notes are on their way", Text("TutorialText"));
        Run("wait 19");
        Assert.False(Shown("Tutorial"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutGameScene"));
    }
}
