/*
 * Tests the level's own behaviour in player.cs and the board pieces: start-up, key, touch and tilt
 * controls, pausing, confirm dialogs, power-up spawning and pickups, coins, lava bridges and
 * animations. Each test builds a level, or the menu, through Game and drives it with the start's
 * command lines. Results are read from the player's fields, tagged objects, audio sources, Time
 * and the frame's draw list, at the 1280x752 screen Game sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level's own jobs in player.cs and the board pieces: start, controls, pause,
/// power-ups, coins, lava, and the animated bits.</summary>
public class LevelTests : Game
{
	[Fact]
	public void LevelStartsWithMusicAnalyticsAdAndItsTitle()
	{
		// Console output is captured because the analytics and ad calls are checked through what
		// they print. Stdout is restored in finally, so a failing level load leaves later tests
		// writing to the real console.
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try
		{
			Level("level12", "P");
			Run("wait 4");
		}
		finally
		{
			Console.SetOut(stdout);
		}
		Assert.Contains("GoogleAnalytics: screen Start", log.ToString());
		Assert.Contains("MoPubAndroid: interstitial ad requested", log.ToString());
		// The tenth audio source plays. The level title is not drawn at 4 s, appears by 4.5 s at
		// texture offset y 0.75, and is gone 7 s later.
		Assert.True(Player.GetComponents<AudioSource>()[9].isPlaying);
		Assert.Empty(Drawn("refTexLevels20"));
		Run("wait 0.5");
		Assert.Equal(0.75f, Drawn("refTexLevels20").Single().Coords.y);
		Run("wait 7");
		Assert.Empty(Drawn("refTexLevels20"));
	}

	/// <summary>
	/// Each row gives what the player runs into. A wall, block or lava stops it on tile 1, an empty
	/// row lets it reach tile 12, and walking left from tile 2 ends on tile 0.
	/// </summary>
	[Theory]
	[InlineData("P.#", 1, 1)]
	[InlineData("P.B", 1, 1)]
	[InlineData("P..L", 1, 1)]
	[InlineData("P", 1, 12)]
	[InlineData("..P", -1, 0)]
	public void KeysWalkTileToTileAndStopCentredBeforeWhatBlocks(string row, int h, int stopX)
	{
		Level("level11", row);
		Run("wait 0.3", "move " + h + " 0", "wait 8");
		player pl = Player;
		Assert.Equal(stopX, pl.tileX);
		// Stopped also means centred: within 2 units of the tile's world x, borderX - tileSize *
		// x.
		Assert.True(Math.Abs(pl.transform.position.x - (pl.borderX - pl.tileSize * stopX)) < 2);
	}

	[Fact]
	public void CornerAssistTurnsAtTheFirstOpeningAndTheArrowShowsTheTurn()
	{
		// Holding the horizontal input plus a vertical one turns the player down the gap at column
		// 1, and Arrow2, not Arrow1, shows the pending turn.
		Level("level11",
			"P..",
			"#.#");
		Run("wait 0.3", "move 1 0", "wait 0.1", "move 1 -1", "wait 0.2");
		Assert.True(Player.Arrow2.renderer.enabled);
		Assert.False(Player.Arrow1.renderer.enabled);
		Run("wait 1.5");
		Assert.Equal(1, Player.tileX);
		Assert.True(Player.tileY >= 1);
	}

	[Theory]
	[InlineData(false, true, 1000, 300)]
	[InlineData(false, false, 300, 1000)]
	[InlineData(true, true, 0, 1000)]
	public void TouchDrivesAndDropsBombsOnTheSidesTheSettingsPick(bool tilt, bool stickRight, int stickX, int bombX)
	{
		player.SETTING_Use_Accelerometer = tilt;
		player.SETTING_OSC_RIGHT = stickRight;
		Level("level11", "P");
		Run("wait 0.3");
		// Without tilt, SETTING_OSC_RIGHT puts the stick on the right (x 1000) or the left (x 300)
		// and bombs on the other side. With tilt, acceleration moves the player and a touch at x
		// 1000 drops a bomb.
		if (tilt)
			Run("tilt 0.5 0", "wait 0.5", "tilt 0 0");
		else
			Run("touch began " + stickX + " 400", "touch moved " + (stickX + 100) + " 400", "wait 0.5", "touch ended " + (stickX + 100) + " 400");
		Assert.True(Player.tileX >= 1);
		Assert.Empty(Tagged("Bomb"));
		// A tap on the bomb side, begun and ended, drops one bomb.
		Run("wait 0.5", "touch began " + bombX + " 400", "touch ended " + bombX + " 400");
		Assert.Single(Tagged("Bomb"));
	}

	[Fact]
	public void EscapeOrTheCornerButtonPausesAndTheResumeButtonGoesOn()
	{
		Level("level11", "P....");
		// Moving starts footsteps on the second audio source, so the test can see pausing stop
		// them.
		Run("wait 0.3", "move 1 0", "wait 0.2");
		AudioSource footsteps = Player.GetComponents<AudioSource>()[1];
		Assert.True(footsteps.isPlaying);
		Run("key Escape");
		Assert.Equal(0, Time.timeScale);
		Assert.False(footsteps.isPlaying);
		Assert.Single(Drawn("TexMenuIngame"));
		// With timeScale at 0, the player stays put through a second of frames.
		float x = Player.transform.position.x;
		Run("wait 1");
		Assert.Equal(x, Player.transform.position.x);
		// Resume is at (760, 400) on the pause menu; the corner button at (1250, 30) pauses again.
		Run("click 760 400");
		Assert.Equal(1, Time.timeScale);
		Assert.True(footsteps.isPlaying);
		Assert.Empty(Drawn("TexMenuIngame"));
		Run("click 1250 30");
		Assert.Equal(0, Time.timeScale);
	}

	[Theory]
	[InlineData(640, "level11")]
	[InlineData(520, "menu")]
	public void RestartAndMenuEachTakeTheirConfirmButton(int buttonX, string loaded)
	{
		Level("level11", "P");
		GameObject old = GameObject.Find("thePlayer");
		// Pause, then pick restart (x 640) or menu (x 520). The level stays until the confirm
		// button at (700, 500) is clicked.
		Run("wait 0.3", "key Escape", "click " + buttonX + " 400", "wait 0.5");
		Assert.Single(Drawn("TexMenuIngameConfirm"));
		Assert.True(old);
		Run("click 700 500", "wait 0.3");
		Assert.False(old);
		Assert.Equal(loaded, Application.loadedLevelName);
	}

	[Fact]
	public void PowerUpsAppearEveryTwentyToThirtySecondsInTheirOrderAwayFromThePlayerAndBlinkOut()
	{
		Level("level11", "P");
		string[] order = { "BonusBomb", "BonusFire", "BonusSpeed", "BonusBomb", "BonusFire", "BonusSlow", "BonusBomb", "BonusFire", "BonusShield", "BonusBomb", "BonusFire", "BonusFog" };
		List<GameObject> seen = new List<GameObject>();
		List<float> times = new List<float>();
		bool blinked = false;
		// Frames are stepped for up to 400 s of game time. The test records when each new power-up
		// arrives and checks it lands at least four tiles, counted along both axes, from tile
		// (0,0), where the player stands.
		while (seen.Count < order.Length && Time.time < 400)
		{
			Frames(1);
			foreach (GameObject g in order.Distinct().SelectMany(Tagged).Where(g => !seen.Contains(g)))
			{
				seen.Add(g);
				times.Add(Time.time);
				Vector3 at = g.transform.position;
				Assert.True(Math.Abs(at.x - Player.borderX) + Math.Abs(at.y - Player.borderY) >= 4 * Player.tileSize);
			}
			// The first power-up must be seen with its renderer off while it still exists, and it
			// must later be destroyed.
			blinked |= seen.Count == 1 && seen[0] && !seen[0].renderer.enabled;
		}
		Assert.Equal(order, seen.Select(g => g.tag));
		// The first power-up arrives 20.2 s to 30.3 s in, and each next one 20 s to 30 s after the
		// last, with a frame's slack.
		Assert.InRange(times[0], 20.2f, 30.3f);
		for (int i = 1; i < times.Count; i++)
			Assert.InRange(times[i] - times[i - 1], 19.99f, 30.03f);
		Assert.True(blinked);
		Assert.False(seen[0]);
	}

	[Theory]
	[InlineData("BonusBomb", "bombTotal", 2)]
	[InlineData("BonusSpeed", "playerSpeed", 180)]
	[InlineData("BonusSlow", "playerSpeed", 100)]
	[InlineData("BonusShield", "playerShield", 1)]
	public void TakingAPowerUpGivesItsEffect(string prefab, string field, int value)
	{
		Level("level11", "P");
		Run("wait 0.3");
		// The power-up prefab is read from the player's field of that name, and its effect from
		// the named field.
		Spawn(Get<GameObject>(Player, prefab), 1, 0);
		Run("move 1 0", "wait 0.5");
		Assert.Empty(Tagged(prefab));
		Assert.Equal(value, Get<int>(Player, field));
	}

	[Fact]
	public void FirePowerUpsRaiseTheRangeAlongItsLadder()
	{
		Level("level11", "P");
		Run("wait 0.3");
		// Seven fire power-ups sit in a row; the range after each pickup climbs 2, 3, 4, 6, 8, 12
		// and then holds at 12.
		for (int x = 1; x <= 7; x++) Spawn(Player.BonusFire, x, 0);
		List<int> ranges = new List<int>();
		Run("move 1 0");
		// A pickup is a frame in which the BonusFire count drops; 400 frames bound the walk.
		for (int i = 0; i < 400 && ranges.Count < 7; i++)
		{
			int left = Tagged("BonusFire").Length;
			Frames(1);
			if (Tagged("BonusFire").Length < left) ranges.Add(Player.bombRange);
		}
		Assert.Equal(new[] { 2, 3, 4, 6, 8, 12, 12 }, ranges);
	}

	[Fact]
	public void FogPowerUpDrawsFogAroundThePlayerAndRemovesEveryOtherFog()
	{
		Level("level11", "P");
		Run("wait 0.3");
		Spawn(Player.BonusFog, 1, 0);
		// A second fog piece at (6,6) shows on the field grid as -6 until the player's pickup
		// clears every fog; only then is the fog texture drawn.
		Spawn(Player.BonusFog, 6, 6);
		Run("wait 0.1");
		Assert.Equal(-6, Player.GetField(6, 6));
		Assert.Empty(Drawn("TexFog"));
		Run("move 1 0", "wait 0.5");
		Assert.Equal(1, Player.playerFog);
		Assert.Empty(Tagged("BonusFog"));
		Assert.Equal(0, Player.GetField(6, 6));
		Assert.Single(Drawn("TexFog"));
	}

	[Fact]
	public void CoinPaysTenWithAPopUpThatDriftsBlinksAndFades()
	{
		Level("level11", "Pc");
		Run("wait 0.3", "move 1 0", "wait 0.4", "move 0 0");
		Assert.Equal(10, Get<int>(Player, "Score"));
		scoreUp popUp = GameObject.Find("ScoreUp").GetComponent<scoreUp>();
		float y = Engine.DrawList.Single(d => d.Name == "+10").Where.y;
		HashSet<float> greens = new HashSet<float>();
		// Over ten frames the popup's green blinks between 1 and 0.8 at full alpha while its drawn
		// y shrinks. A second later alpha is below half, and by 1.5 s the popup is destroyed.
		for (int i = 0; i < 10; i++)
		{
			Frames(1);
			greens.Add(popUp.customSkin1.label.normal.textColor.g);
		}
		Assert.True(Engine.DrawList.Single(d => d.Name == "+10").Where.y < y);
		Assert.Equal(new HashSet<float> { 1f, 0.8f }, greens);
		Assert.Equal(1, popUp.customSkin1.label.normal.textColor.a);
		Run("wait 1");
		Assert.True(popUp.customSkin1.label.normal.textColor.a < 0.5f);
		Run("wait 0.5");
		Assert.False(popUp);
		Assert.DoesNotContain(Engine.DrawList, d => d.Name == "+10");
	}

	[Fact]
	public void LavaBridgeBreaksUnderThePlayerWhoFallsAndDies()
	{
		// '=' is a lava bridge. It holds about half a second after the player steps on, then
		// breaks to field value 3, the player shrinks from 128 toward 0, and the death menu
		// follows.
		Level("level11", "P=");
		Run("wait 0.6", "move 1 0", "wait 0.35", "move 0 0", "wait 0.5");
		Assert.Equal(0, Get<int>(Player, "dead"));
		Run("wait 0.5");
		Assert.Equal(1, Get<int>(Player, "dead"));
		Assert.Equal(3, Player.GetField(1, 0));
		Assert.InRange(Player.transform.localScale.x, 1f, 127f);
		Run("wait 2.4");
		Assert.Equal(0, Player.transform.localScale.x);
		Assert.False(Get<bool>(Player, "MenuShown"));
		Run("wait 0.8");
		Assert.True(Get<bool>(Player, "MenuShown"));
	}

	[Fact]
	public void AnimStepsThePlayersSpriteFrames()
	{
		Level("level11", "P....");
		Run("wait 0.3", "move 1 0");
		// Walking steps the sprite sheet's texture offset x; at least five columns must show in 20
		// frames.
		Material sheet = Player.renderer.material;
		HashSet<float> columns = new HashSet<float>();
		for (int i = 0; i < 20; i++)
		{
			Frames(1);
			columns.Add(sheet.GetTextureOffset("_MainTex").x);
		}
		Assert.True(columns.Count >= 5);
	}

	[Fact]
	public void LightSwingsAndTheFpsLabelShowsWhenSwitchedOn()
	{
		StartMenu();
		Run("wait 3");
		// On the menu, the light's y follows 191 + 300 cos(time / 3) to one decimal place.
		// Switching SETTING_FPS on adds a label reading FPS: 50.
		Assert.Equal(191 + 300 * Math.Cos(Time.time / 3.0), GameObject.Find("light").transform.position.y, 1);
		Assert.DoesNotContain(Engine.DrawList, d => d.Name.StartsWith("FPS"));
		player.SETTING_FPS = true;
		Run("wait 0.1");
		Assert.Contains(Engine.DrawList, d => d.Label && d.Name == "FPS: 50");
	}
}
