/*
 * Starts the game at the splash, or straight at the menu, and checks the menu-side screens, the
 * song list, buying songs, settings, tutorials, the leaderboard and the chart tool. PlayerPrefs
 * keys are often set after Start and before the first Run, so the menu that appears after the 1.1
 * s splash wait reads them. The chart-tool tests write real files into the Resources folder, and
 * delete them before and after.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void StartShowsTheSplashThenTheMenuSignsInAndSetsPracticeMode()
    {
        Start();
        Assert.Equal("Splash", Scene);
        Run("wait 1.1");
        Assert.Equal("Menu", Scene);
        Assert.True(Social.localUser.authenticated);
        // The -1 default tells a missing key from a stored 0, so this shows that the first start
        // wrote CoinMode 0.
        Assert.Equal(0, PlayerPrefs.GetFloat("CoinMode", -1));
    }

    [Fact]
    public void OnlyTheFirstStartSetsPracticeMode()
    {
        Start();
        // Marking the first start as done before the splash wait keeps the stored CoinMode 1.
        PlayerPrefs.SetFloat("This is the first time the game started", 1);
        PlayerPrefs.SetFloat("CoinMode", 1);
        Run("wait 1.1");
        Assert.Equal(1, PlayerPrefs.GetFloat("CoinMode"));
    }

    [Fact]
    public void DebugFieldsResetScoresStarsAndCoinsAndAddCoinsAtStart()
    {
        Start();
        PlayerPrefs.SetInt("High Score_Canon", 500);
        PlayerPrefs.SetFloat("Fail Bar Percentage_1", 90);
        PlayerPrefs.SetFloat("CoinsFromLevel_1", 16);
        PlayerPrefs.SetFloat("Coins_Bought_From_Market", 100);
        var manager = Get<Manager_NotDestroyed>("Manager_ND");
        manager.resetToTotalScore = manager.resetToStars = manager.resetToCoins = true;
        manager.addCoins = 40;
        Run("wait 1.1");
        Assert.Equal("0", Text("TotalScore"));
        // With every saved figure reset, only the 40 added coins remain, though 116 had been saved
        // before.
        Assert.Equal("40", Text("CoinsNumber"));
        Assert.Equal(0, PlayerPrefs.GetFloat("Fail Bar Percentage_1"));
    }

    [Fact]
    public void MainMenuShowsTheTotalHighScoreAndTheCoins()
    {
        Start();
        PlayerPrefs.SetInt("High Score_Canon", 300);
        PlayerPrefs.SetInt("High Score_Nocturne", 200);
        PlayerPrefs.SetFloat("CoinsFromLevel_1", 16);
        PlayerPrefs.SetFloat("CoinsFromLevel_5", 96);
        PlayerPrefs.SetFloat("CostOfLevel_6", 280);
        PlayerPrefs.SetFloat("Coins_Bought_From_Market", 500);
        Run("wait 1.1");
        Assert.Equal("500", Text("TotalScore"));
        // 332 = 16 + 96 coins from levels + 500 bought - 280 spent on level 6. The 500 above is
        // 300 + 200 from the two songs' high scores.
        Assert.Equal("332", Text("CoinsNumber"));
    }

    [Fact]
    public void MenuButtonsAndEscapeMoveBetweenScreens()
    {
        Menu();
        Run("click Play\nwait 0.1");
        Assert.True(Shown("BackFromSongs"));
        Assert.False(Shown("Play"));
        Run("click BackFromSongs\nwait 0.1\nclick Settings\nwait 0.1");
        Assert.Equal("Settings", Scene);
        Run("click Back\nwait 0.1\nclick Market\nwait 0.1");
        Assert.Equal("Market", Scene);
        Run("press Escape\nwait 0.1\nrelease Escape\nwait 0.1");
        Assert.Equal("Menu", Scene);
        Assert.True(Shown("Play"));
        // Escape on the main menu, with the song list closed, asks the host to quit.
        Run("press Escape\nwait 0.1");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void MuteSilencesMenuMusicAndButtonsAcrossScenes()
    {
        Menu();
        AudioSource music = Get<AudioSource>("MenuMusic");
        Assert.True(music.isPlaying);
        Run("set Mute on\nwait 0.1");
        Assert.False(music.isPlaying);
        Assert.Equal(0, Get<AudioSource>("Menu_Manager").volume);
        Run("click Settings\nwait 0.1");
        Assert.Equal(0, Get<AudioSource>("BackSound").volume);
        Run("click Back\nwait 0.1");
        Assert.True(On("Mute"));
        Run("set Mute off\nwait 0.1");
        Assert.True(music.isPlaying);
        Assert.Equal(1, Get<AudioSource>("Menu_Manager").volume);
    }

    [Fact]
    public void DraggingTheSongListSnapsToTheNextOrPreviousPage()
    {
        Menu();
        Run("click Play\nwait 0.1\ntouch 500 1000\nwait 0.1\nset Scrollbar 0.1\nwait 0.1\nlift\nwait 1");
        // A drag of 0.1 from page 1 snaps forward to 0.32, page 2's place. A drag back to 0.25
        // snaps to 0, while a drag of 0.04 from 0 does not reach the next page.
        Assert.Equal(0.32f, Get<Scrollbar>("Scrollbar").value);
        Assert.True(On("Page_2"));
        Assert.False(On("Page_1"));
        Run("touch 500 1000\nwait 0.1\nset Scrollbar 0.25\nwait 0.1\nlift\nwait 1");
        Assert.Equal(0, Get<Scrollbar>("Scrollbar").value);
        Assert.True(On("Page_1"));
        Run("touch 500 1000\nwait 0.1\nset Scrollbar 0.04\nwait 0.1\nlift\nwait 1");
        Assert.Equal(0, Get<Scrollbar>("Scrollbar").value);
    }

    [Fact]
    public void SongListShowsStarsAndLockedSongsWithTheirCost()
    {
        Start();
        PlayerPrefs.SetFloat("Fail Bar Percentage_1", 80);
        PlayerPrefs.SetFloat("Fail Bar Percentage_2", 100.1f);
        PlayerPrefs.SetFloat("CostOfLevel_7", 320);
        Run("wait 1.1\nclick Play\nwait 0.1");
        // 80 in the fail bar gives two stars, 100.1 gives all three, and no stored value gives
        // none.
        Assert.Equal(new[] { true, true, false }, new[] { On("Song_1_Star_1"), On("Song_1_Star_2"), On("Song_1_Star_3") });
        Assert.True(On("Song_2_Star_3"));
        Assert.False(On("Song_3_Star_1"));
        Assert.Equal("280", Text("Song_6_Cost"));
        Assert.Equal("440", Text("Song_10_Cost"));
        // A locked song's image has red 210. A song with CostOfLevel set shows no cost and full
        // 255, like an unlocked one.
        Assert.Equal(210, Get<Image>("Song_6").color.r);
        Assert.Equal("", Text("Song_7_Cost"));
        Assert.Equal(255, Get<Image>("Song_7").color.r);
    }

    [Fact]
    public void AFreeSongShowsTheLoadingImageThenPlaysItsChartAndClip()
    {
        Menu();
        Run("click Play\nwait 0.1\nclick Song_2\nwait 0.5");
        Assert.Contains("Worked", Log.ToString());
        Assert.Equal("Game", Scene);
        Assert.Equal("Spring", Song().clip.name);
        Assert.Equal(100, Get<SpawnerScript>("Spawner").tempo);
        // Note_A's z at tempo 100 is 2 + 0.32 × 100 / 60 ≈ 2.533.
        Assert.Equal(2 + 0.32f * 100 / 60, Get<Transform>("Note_A").position.z, 3);
    }

    [Fact]
    public void ALockedSongIsBoughtWithCoinsThenPlays()
    {
        Start();
        PlayerPrefs.SetFloat("Coins_Bought_From_Market", 300);
        Run("wait 1.1\nclick Play\nwait 0.1\nclick Song_6\nwait 0.1");
        Assert.True(Shown("Buy"));
        Run("click Close\nwait 0.1");
        Assert.False(Shown("Buy"));
        // Closing the dialog buys nothing, so CostOfLevel_6 is still unset and reads 0.
        Assert.Equal(0, PlayerPrefs.GetFloat("CostOfLevel_6"));
        Run("click Song_6\nwait 0.1\nclick Buy\nwait 0.1");
        Assert.Equal("Menu", Scene);
        Assert.Equal("", Text("Song_6_Cost"));
        Run("click BackFromSongs\nwait 0.1");
        // 300 bought - 280 for song 6 leaves 20.
        Assert.Equal("20", Text("CoinsNumber"));
        Run("click Play\nwait 0.1\nclick Song_6\nwait 0.1");
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void ALockedSongWithoutEnoughCoinsShowsTheNoticeForASecond()
    {
        Menu();
        Run("click Play\nwait 0.1\nclick Song_6\nwait 0.1");
        Assert.True(Shown("NotEnoughCoins"));
        Assert.False(Shown("Buy"));
        Run("wait 1");
        Assert.False(Shown("NotEnoughCoins"));
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void SettingsAreSavedAndShownAgain()
    {
        Menu();
        Run("click Settings\nwait 0.1\nset Volume 0.4\nset Accuracy 0.5\nset CoinMode on\nwait 0.1\nclick Back\nwait 0.1\nclick Settings\nwait 0.1");
        Assert.Equal(0.4f, Get<Slider>("Volume").value);
        Assert.Equal(0.5f, Get<Slider>("Accuracy").value);
        Assert.True(On("CoinMode"));
        Assert.Equal("OFF", Text("CoinModeLabel"));
        Assert.Equal(1, PlayerPrefs.GetFloat("CoinMode"));
    }

    [Fact]
    public void TheSongListTutorialShowsOnTheFirstOpeningOnly()
    {
        Menu();
        Run("click Play\nwait 0.1");
        Assert.True(Shown("SongsTutorial"));
        Run("wait 3");
        Assert.False(Shown("SongsTutorial"));
        Run("click BackFromSongs\nwait 0.1\nclick Play\nwait 0.1");
        Assert.False(Shown("SongsTutorial"));
    }

    [Fact]
    public void TheTotalHighScoreIsReportedAndTheLeaderboardShowsIt()
    {
        Start();
        PlayerPrefs.SetInt("High Score_Canon", 700);
        Run("wait 1.1\nclick Settings\nwait 0.1\nclick Back\nwait 0.1");
        // Returning from Settings reports the total, and Social.ShowLeaderboardUI prints each
        // board's best, so the console output holds 700.
        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: 700", Run("click Leaderboard"));
    }

    [Fact]
    public void TheChartToolWritesANoteLinePerKey()
    {
        string chart = Path.Combine(Application.dataPath, "Resources", "Recorded.txt");
        File.Delete(chart);
        Start("SongWriter", "Recorded", "120");
        // H is held 0.5 s and K 0.25 s, and their lines record 32 and 16, so the third field
        // doubles when the hold doubles.
        Run("wait 0.1\nclick Begin\nwait 0.5\npress H\nwait 0.5\nrelease H\nwait 0.1\npress K\nwait 0.25\nrelease K\nwait 0.1");
        string[] lines = File.ReadAllText(chart).Split('\n');
        Assert.Equal(new[] { "Recorded", "Tempo: 120" }, lines[..2]);
        Assert.Equal(4, lines.Length);
        string[] h = lines[2].Split(' '), k = lines[3].Split(' ');
        Assert.Equal(("A", "32", "C", "16"), (h[0], h[2], k[0], k[2]));
        // The time is parsed with the invariant culture, so it must be written with a dot.
        Assert.Equal(7 + 31 / 60f * 0.64f, float.Parse(h[1], CultureInfo.InvariantCulture), 3);
        // The freshly written chart must already be loadable as a resource.
        Assert.NotNull(Resources.Load("Recorded", typeof(TextAsset)));
        File.Delete(chart);
    }

    [Fact]
    public void TheChartToolWritesDottedDecimalsUnderACommaLocale()
    {
        // Reruns the test above under a comma-decimal culture; its invariant parse of the note
        // time fails if the tool wrote a comma.
        WithCommaDecimals(TheChartToolWritesANoteLinePerKey);
    }

    [Fact]
    public void TheChartToolWritesATempoGivenBeforeTheNameAfterIt()
    {
        string chart = Path.Combine(Application.dataPath, "Resources", "Later.txt");
        File.Delete(chart);
        Start("SongWriter");
        SongWriter writer = Get<SongWriter>("SongWriter");
        writer.TempoOfTheSong("100");
        Run("wait 0.1");
        writer.GetNameOfTheSong("Later");
        Run("wait 0.1");
        // The tempo given first is held until the name arrives. The file then holds just the two
        // header lines, with no trailing newline.
        Assert.Equal("Later\nTempo: 100", File.ReadAllText(chart));
        File.Delete(chart);
    }
}
