/*
 * Covers enemies as the player meets them: walking, avoiding marked blast lines, eating pickups,
 * carrying and dropping bombs, dying for coins and score, and winning once the last enemy is dead.
 * The shared Trap board and BombTheTrap give a fixed sequence in which one range 3 bomb reaches
 * both caged enemies at once, and several tests build on that state. Enemies reads the
 * Enemy-tagged objects afresh each time, so enemies removed from the scene drop out of it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Enemies (enemy.cs) as player.cs meets them, and winning a level.</summary>
public class EnemyTests : Game
{
	// Enemies at (4,0) and (1,3), each walled in behind lava that a blast crosses, and the player at
	// (1,0) with both in reach of a range 3 bomb; the player escapes to (0,1).
	static readonly string[] Trap =
	{
		".P.LE#",
		"..#.##",
		".L#",
		"#E#",
		".#",
	};

	static enemy[] Enemies
	{
		get { return Tagged("Enemy").Select(e => e.GetComponent<enemy>()).ToArray(); }
	}

	void BombTheTrap()
	{
		Player.bombRange = 3;
		// The player fires at (1,0) and steps out to (0,1). The final wait ends 3.9 s after the
		// fire, just before the blast; callers wait 0.3 s more to see it.
		Run("wait 0.6", "fire", "move -1 0", "wait 0.5", "move 0 -1", "wait 0.6", "move 0 0", "wait 2.8");
	}

	[Fact]
	public void EnemyWalksTheBoardButNotIntoMarkedBlastLines()
	{
		// The enemy's row opens downward only at column 6. The player's range 2 bomb from (6,2)
		// marks that gap, so the enemy must wander the row without ever stepping onto column 6.
		Level("level11",
			"...E.........",
			"######.######",
			"......P");
		player pl = Player;
		pl.bombRange = 2;
		Run("wait 0.5", "fire", "move -1 0", "wait 1.5", "move 0 0");
		bool moved = false;
		// Over 150 frames the enemy must leave its start column at least once, yet never reach
		// column 6.
		for (int i = 0; i < 150; i++)
		{
			Frames(1);
			Assert.NotEqual(6, Enemies[0].tileX);
			moved |= Enemies[0].tileX != 3;
		}
		Assert.True(moved);
	}

	[Fact]
	public void TouchingAnEnemyKillsThePlayer()
	{
		// The enemy walks the walled row to the player and touches it between 3 s and 4.5 s.
		Level("level11",
			"E....P",
			"######");
		Run("wait 3");
		Assert.Equal(0, Get<int>(Player, "dead"));
		Run("wait 1.5");
		Assert.Equal(1, Get<int>(Player, "dead"));
	}

	[Theory]
	[InlineData("level11", false)]
	[InlineData("leBel13", true)]
	public void EnemyEatsPickupsButNotCoinsOnTheSecretLevel(string level, bool coinStays)
	{
		// Runs on a normal level and on the secret one. The enemy takes the coin in its path
		// except on the secret level, and eating it never pays the player.
		Level(level,
			"E.c..........",
			"#############",
			"P");
		Run("wait 1.5");
		Assert.Equal(coinStays, Tagged("Coin").Any(c => c.GetComponent<coin>().tileY == 0));
		Assert.Equal(0, Get<int>(Player, "Score"));
	}

	[Fact]
	public void BombPowerUpGivesABombCarryingEnemyOneMore()
	{
		// D is a bomb-carrying enemy whose total starts at 1, so one bomb power-up in its path
		// brings both total and count to 2.
		Level("level11",
			"D............",
			"#############",
			"P");
		Run("wait 0.1");
		Spawn(Player.BonusBomb, 1, 0);
		Run("wait 1");
		Assert.Empty(Tagged("BonusBomb"));
		Assert.Equal(2, Enemies[0].bombTotal);
		Assert.Equal(2, Enemies[0].bombCount);
	}

	[Fact]
	public void BombCarryingEnemyDropsABombAndGetsItBackWhenItGoesOff()
	{
		// The carrier D roams open space far from the player. By 3.3 s it has dropped its one
		// bomb, which also shows in the player's global bomb count.
		Level("level11",
			"P",
			"",
			"",
			"",
			"......D",
			"",
			"",
			"...........#.",
			"..........#E#");
		Run("wait 3.3");
		enemy carrier = Enemies.Single(e => e.bombTotal == 1);
		Assert.Equal(0, carrier.bombCount);
		Assert.Equal(1, Player.bombsGlobal);
		GameObject dropped = Tagged("Bomb").Single();
		Assert.Equal(carrier.gameObject, dropped.GetComponent<bomb>().Creator);
		while (dropped) Frames(1);
		Assert.Equal(0, carrier.dead);
		Assert.Equal(1, carrier.bombCount);
		Assert.Equal(0, Player.bombsGlobal);
	}

	[Fact]
	public void DeadEnemyStaysOutOfSightUntilItsBombHasGoneOffAndKillsWithTheStandingDeath()
	{
		// The carrier drops its bomb at (2,0) at 3 s and walks to (3,0), where the player's bomb from
		// (3,1) kills it at 4.6 s; the player comes back to (2,1), in reach of the carrier's bomb.
		Level("level11", "##D.#", "##BP.", ".....", "", "", "", "", "............#", "...........#E");
		Run("wait 0.6", "fire", "move 1 0", "wait 0.4", "move 0 -1", "wait 0.4", "move 0 0", "wait 3.3",
			"move 0 1", "wait 0.6", "move -1 0", "wait 1.2");
		// The dead carrier is hidden but stays in the scene while its bomb is pending. A second
		// later that bomb kills the player, who shows the standing-death scale of 128, and the
		// carrier is gone, leaving only the caged enemy.
		enemy carrier = Enemies.Single(e => e.bombTotal == 1);
		Assert.Equal(1, carrier.dead);
		Assert.False(carrier.renderer.enabled);
		Run("wait 1");
		Assert.Equal(1, Get<int>(Player, "dead"));
		Assert.Equal(128, Player.transform.localScale.x);
		Assert.Single(Enemies);
	}

	[Fact]
	public void BlastKillsEnemiesForCoinsAndScoreAndTwoAtOncePayTheComboB1()
	{
		Level("level11", Trap);
		BombTheTrap();
		// Both enemies are alive 3.9 s after the fire and dead 0.3 s later, leaving two coins and
		// 100 points in all. Half a second on, the combo adds 200 and draws the banner at texture
		// offset y 0.125.
		Assert.All(Enemies, e => Assert.Equal(0, e.dead));
		Run("wait 0.3");
		Assert.All(Enemies, e => Assert.Equal(1, e.dead));
		Assert.Equal(2, Tagged("Coin").Length);
		Assert.Equal(100, Get<int>(Player, "Score"));
		Run("wait 0.5");
		Assert.Equal(300, Get<int>(Player, "Score"));
		Assert.Contains(Engine.DrawList, d => d.Label && d.Name == "+200");
		Assert.Contains(Engine.DrawList, d => d.Name == "refTexMenuArab" && d.Coords.y == 0.125f);
		// 1.5 s later the dead enemies have left the scene.
		Run("wait 1.5");
		Assert.Empty(Tagged("Enemy"));
	}

	[Fact]
	public void LastEnemyDeadWinsTheLevelSavesItsStarsAndOpensTheNext()
	{
		Level("level11", Trap);
		BombTheTrap();
		Run("wait 0.3");
		// Winning starts the eleventh audio source. The victory menu appears between 3 s and 3.4 s
		// after the win and stops time.
		Assert.Equal(1, Player.victory);
		Assert.True(Player.GetComponents<AudioSource>()[10].isPlaying);
		Run("wait 2.7");
		Assert.Empty(Drawn("TexMenuVictory"));
		Run("wait 0.4");
		Assert.Single(Drawn("TexMenuVictory"));
		Assert.Equal(0, Time.timeScale);
		Run("wait 0.6");
		// Stars are drawn one by one at width 128. Afterwards the level's 3 stars are saved,
		// MAX_LEVEL goes from 11 to 12 and the STARS total becomes 3.
		Assert.Single(Drawn("TexStar"), d => d.Where.width == 128);
		Run("wait 1.5");
		Assert.Equal(3, PlayerPrefs.GetInt("level11"));
		Assert.Equal(12, PlayerPrefs.GetInt("MAX_LEVEL"));
		Assert.Equal(3, PlayerPrefs.GetInt("STARS"));
		Assert.Equal(3, Drawn("TexStar").Count(d => d.Where.width == 128));
		// The button at x 760 opens the next level.
		Run("click 760 480", "wait 0.3");
		Assert.Equal("level12", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("level11", 11, 520, "menu")]
	[InlineData("level11", 11, 640, "level11")]
	[InlineData("level19", 25, 760, "level21")]
	[InlineData("level19", 19, 760, "menu")]
	public void VictoryButtonsLoadMenuSameOrNextLevel(string level, int maxLevel, int buttonX, string loaded)
	{
		// Buttons at x 520, 640 and 760 load the menu, the same level and the next level. From
		// level19, the next one is level21 when the maximum is 25, but the menu when the maximum
		// is still 19.
		main.SETTING_Max_Level = maxLevel;
		Level(level, Trap);
		BombTheTrap();
		Run("wait 6", "click " + buttonX + " 480", "wait 0.3");
		Assert.Equal(loaded, Application.loadedLevelName);
	}

	[Theory]
	[InlineData("leBel13")]
	[InlineData("level50")]
	public void CoinLevelsAreAlsoWonWhenNoCoinIsLeft(string level)
	{
		// These levels are won once the only coin is collected, even though the caged enemy on the
		// board is still alive.
		Level(level,
			"Pc",
			"",
			"",
			"",
			"",
			"",
			"",
			"............#",
			"...........#E");
		Run("wait 0.5");
		Assert.Equal(0, Player.victory);
		Run("move 1 0", "wait 0.5");
		Assert.Equal(1, Player.victory);
	}
}
