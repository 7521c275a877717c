/*
 * These tests drive the title menu scene through the Game base class. Each one seeds PlayerPrefs,
 * feeds scripted commands such as wait, click, key and show to Run, and then checks what was
 * drawn, the music source, the static settings on main and player, and the saved prefs. The helper
 * properties read live scene state: the menu component on the main camera, its first audio source,
 * the private static page index, and the hint banner's atlas row. Every test but the last calls
 * StartMenu first; the last calls main.UpdateStars directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The title menu (main.cs) and the FPS counter, through the menu scene that play/ builds.</summary>
public class MenuTests : Game
{
	static main Menu
	{
		get { return GameObject.Find("Main Camera").GetComponent<main>(); }
	}

	static AudioSource Music
	{
		// Music is taken as the first AudioSource on the menu object, so the order of its
		// components matters.
		get { return Menu.GetComponents<AudioSource>()[0]; }
	}

	static int Page
	{
		// menuScreen is a private static field, so reflection reads it with a null target; 0 is
		// the start page and 1 the first story page.
		get { return (int)typeof(main).GetField("menuScreen", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null); }
	}

	// The hint banner's row in the menu text atlas: 0.875 tilt, 0.75 stick, 0.625 sound off,
	// 0.5 sound on, 0.375 stick left, 0.25 stick right.
	static float Hint
	{
		// Single() throws unless the banner is drawn exactly once, so Hint is only readable while
		// the banner is on screen.
		get { return Drawn("refTexMenuArab").Single().Coords.y; }
	}

	[Fact]
	public void MenuOpensWithSavedSettingsBarsMusicAndHint()
	{
		PlayerPrefs.SetInt("MAX_LEVEL", 14);
		PlayerPrefs.SetInt("level11", 3);
		PlayerPrefs.SetInt("TILT", 0);
		PlayerPrefs.SetInt("OSC", 0);
		StartMenu();
		// At 0.3 s the bars are still sliding above -14 and no help icon is drawn; by 0.7 s they
		// rest at -14.
		Run("wait 0.3");
		Assert.True(Drawn("TexGui1").Single().Where.y < -14);
		Assert.Empty(Drawn("TexHelp0"));
		Run("wait 0.4");
		Assert.Equal(-14, Drawn("TexGui1").Single().Where.y);
		Assert.Single(Drawn("TexHelp0"));
		Assert.True(Music.isPlaying);
		// Tilt is saved as 0 and sound is left at its default, so the banner shows the stick row.
		Assert.Equal(0.75f, Hint);
		Assert.Equal(14, main.SETTING_Max_Level);
		Assert.Equal(3, main.SETTING_Stars);
		Assert.True(player.SETTING_Sound_On);
		Assert.False(player.SETTING_Use_Accelerometer);
		Assert.False(player.SETTING_OSC_RIGHT);
		Run("wait 7");
		Assert.Empty(Drawn("refTexMenuArab"));
	}

	[Fact]
	public void MenuWithSoundOffStaysSilentAndHintShowsOnlyOnTheFirstStart()
	{
		PlayerPrefs.SetInt("SOUND", 0);
		StartMenu();
		Run("wait 1");
		Assert.False(Music.isPlaying);
		// Reloading the menu scene shows no hint banner on the second start.
		Engine.Load("menu");
		Run("wait 1");
		Assert.Empty(Drawn("refTexMenuArab"));
	}

	[Fact]
	public void SoundButtonTogglesMusicAndSavesIt()
	{
		StartMenu();
		// The click at 368 430 is the sound button; it saves SOUND as 0 and moves the hint to the
		// sound-off row.
		Run("wait 1", "click 368 430");
		Assert.False(player.SETTING_Sound_On);
		Assert.False(Music.isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("SOUND", 1));
		Assert.Equal(0.625f, Hint);
		Run("click 368 430");
		Assert.True(player.SETTING_Sound_On);
		Assert.True(Music.isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("SOUND", 0));
		Assert.Equal(0.5f, Hint);
	}

	[Fact]
	public void TiltButtonSavesTiltAndStickButtonWorksOnlyWithTiltOff()
	{
		StartMenu();
		Run("wait 1", "click 640 500");
		Assert.Equal(1, PlayerPrefs.GetInt("TILT"));
		Assert.Equal(0.875f, Hint);
		// With tilt on, the stick click leaves the OSC key unsaved, which the -1 default shows.
		Run("click 900 430");
		Assert.True(player.SETTING_OSC_RIGHT);
		Assert.Equal(-1, PlayerPrefs.GetInt("OSC", -1));
		Run("click 640 500");
		Assert.Equal(0, PlayerPrefs.GetInt("TILT", 1));
		Assert.Equal(0.75f, Hint);
		// With tilt off, stick clicks alternate OSC between 0 (row 0.375) and 1 (row 0.25).
		Run("click 900 430");
		Assert.Equal(0, PlayerPrefs.GetInt("OSC", 1));
		Assert.Equal(0.375f, Hint);
		Run("click 900 430");
		Assert.Equal(1, PlayerPrefs.GetInt("OSC", 0));
		Assert.Equal(0.25f, Hint);
	}

	[Fact]
	public void HelpShowsTwoPagesThenCloses()
	{
		StartMenu();
		Run("wait 1", "click 50 700");
		Assert.Single(Drawn("TexHelp1"));
		Run("click 640 400");
		Assert.Empty(Drawn("TexHelp1"));
		Assert.Single(Drawn("TexHelp2"));
		Run("click 640 400");
		Assert.Empty(Drawn("TexHelp2"));
		Assert.Single(Drawn("TexHelp0"));
	}

	[Fact]
	public void ExitSlidesOutFadesMusicAndQuitsAfterAboutOneSecond()
	{
		StartMenu();
		Run("wait 1", "click 1230 700", "wait 0.8");
		Assert.False(Engine.Quit);
		Assert.True(Drawn("TexGui1").Single().Where.y < -14);
		Assert.True(Music.volume < 1);
		Run("wait 0.3");
		Assert.True(Engine.Quit);
		Assert.Equal(0, Music.volume);
	}

	[Fact]
	public void StoryArrowsAndEscapeMoveBetweenPages()
	{
		StartMenu();
		Run("wait 1", "click 640 260", "wait 0.5");
		Assert.Equal(1, Page);
		Assert.Equal(279, Drawn("TexLevels1").Single().Where.x, 2);
		// Without enough levels and stars, the forward arrow starts the slide (x is below 200
		// after 3 frames), but the page springs back to 279 and stays 1.
		Run("click 1100 380");
		Frames(3);
		Assert.True(Drawn("TexLevels1").Single().Where.x < 200);
		Run("wait 0.3");
		Assert.Equal(1, Page);
		Assert.Equal(279, Drawn("TexLevels1").Single().Where.x, 2);
		Run("click 180 380", "wait 0.5");
		Assert.Equal(0, Page);
		Run("click 640 260", "wait 0.5", "key Escape", "wait 0.5");
		Assert.Equal(0, Page);
	}

	[Fact]
	public void ForwardArrowOpensTheNextPageOnceLevelsAndStarsAreThere()
	{
		PlayerPrefs.SetInt("MAX_LEVEL", 21);
		// Six levels at 3 stars make 18 stars, which together with MAX_LEVEL 21 lets the arrow
		// open page 2.
		for (int i = 11; i <= 16; i++) PlayerPrefs.SetInt("level" + i, 3);
		StartMenu();
		Run("wait 1", "click 640 260", "wait 0.5", "click 1100 380", "wait 0.5");
		Assert.Equal(2, Page);
		Assert.Equal(279, Drawn("TexLevels2").Single().Where.x, 2);
	}

	[Fact]
	public void LevelBoxesShowProgressAndLoadOnlyUnlockedLevels()
	{
		PlayerPrefs.SetInt("MAX_LEVEL", 13);
		PlayerPrefs.SetInt("level11", 2);
		StartMenu();
		Run("wait 1", "click 640 260", "wait 0.5", "show");
		string shown = Output.ToString();
		// level12 has no saved key but is below MAX_LEVEL 13, so it counts as played with 0 stars;
		// 13 is current and 14 is locked.
		Assert.Contains("at (260, 80, 256x256)  played, 2 stars", shown);
		Assert.Contains("at (520, 80, 256x256)  played, 0 stars", shown);
		Assert.Contains("at (780, 80, 256x256)  current", shown);
		Assert.Contains("at (260, 260, 256x256)  locked", shown);
		Run("click 350 330", "wait 1");
		Assert.Equal("menu", Application.loadedLevelName);
		// The current box loads its level between 0.4 s and 0.6 s after the click.
		Run("click 880 150", "wait 0.4");
		Assert.Equal("menu", Application.loadedLevelName);
		Run("wait 0.2");
		Assert.Equal("level13", Application.loadedLevelName);
	}

	[Fact]
	public void FpsCounterWritesTheFrameRateEveryHalfSecond()
	{
		StartMenu();
		GUIText text = GameObject.Find("FPS").guiText;
		Run("wait 0.4");
		// The counter's first write comes between 0.4 s and 0.6 s.
		Assert.Null(text.text);
		Run("wait 0.2");
		Assert.Equal("50 fps", text.text);
	}

	[Fact]
	public void UpdateStarsSumsLevelKeysAndOpensAFinishedPageAtItsThreshold()
	{
		PlayerPrefs.SetInt("level11", 3);
		PlayerPrefs.SetInt("level29", 2);
		PlayerPrefs.SetInt("level50", 1);
		PlayerPrefs.SetInt("level20", 3);
		main.SETTING_Max_Level = 20;
		main.SETTING_Stars = 17;
		// 17 is replaced by 3 + 3 from level11 and level20, so level29 and level50 are not counted
		// at MAX_LEVEL 20.
		main.UpdateStars();
		Assert.Equal(20, main.SETTING_Max_Level);
		Assert.Equal(6, main.SETTING_Stars);
		Assert.Equal(6, PlayerPrefs.GetInt("STARS"));
		foreach (int page in new[] { 20, 30, 40 })
		{
			main.SETTING_Max_Level = page;
			// This gives 18, 36 and 54 stars for pages 20, 30 and 40, and each one opens the next
			// level.
			main.SETTING_Stars = (page - 10) / 10 * 18;
			main.UpdateStars();
			Assert.Equal(page + 1, main.SETTING_Max_Level);
			Assert.Equal(page + 1, PlayerPrefs.GetInt("MAX_LEVEL"));
		}
	}
}
