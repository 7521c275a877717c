/*
 * Exercises bombs, their blasts and breakable blocks on small boards built by Game.Level. The
 * tests drive the player with the start's command lines and then inspect tagged objects, the
 * player's private fields and the frame's draw list. Each test drops a bomb, walks the player
 * clear, waits out the fuse and checks what the blast removed, killed or scored. Tile x counts
 * characters along a board string and tile y counts rows from the top.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Bombs, their blasts (explosion.cs and player.Exploded) and blocks, on boards of their own.</summary>
public class BlastTests : Game
{
	/// <summary>
	/// Returns null when no coin sits on that tile, which is how a blasted or collected coin shows.
	/// </summary>
	static GameObject CoinOn(int x, int y)
	{
		return Tagged("Coin").FirstOrDefault(c => c.GetComponent<coin>().tileX == x && c.GetComponent<coin>().tileY == y);
	}

	[Fact]
	public void BombGoesOffAfterItsFuseAlongRangeTilesStoppingAtWallsAndComesBack()
	{
		// Player at (2,2) with range 2: the blast reaches (2,0) and (4,2) but not (5,2), and the
		// wall at (2,3) shields (2,4).
		Level("level11",
			"..c...",
			"......",
			"..P.cc",
			"..#...",
			"..c...");
		Player.bombRange = 2;
		// After the fire, the player steps once along each axis, which leaves it off both the
		// bomb's row and its column.
		Run("wait 0.5", "fire", "move -1 0", "wait 0.6", "move 0 1", "wait 0.6", "move 0 0", "wait 2.5");
		// At 3.7 s after the fire the bomb is still down and holds the only bomb; by 4.2 s it has
		// gone off and bombCount is back to 1.
		Assert.Single(Tagged("Bomb"));
		Assert.Equal(0, Get<int>(Player, "bombCount"));
		Run("wait 0.5");
		Assert.Empty(Tagged("Bomb"));
		Assert.Null(CoinOn(2, 0));
		Assert.Null(CoinOn(4, 2));
		Assert.NotNull(CoinOn(5, 2));
		Assert.NotNull(CoinOn(2, 4));
		Assert.Equal(0, Get<int>(Player, "dead"));
		Assert.Equal(1, Get<int>(Player, "bombCount"));
	}

	[Fact]
	public void BlockInRangeCrumblesIntoACoinWorthTenWithAPopUp()
	{
		// The block sits beside the player; after the blast, the coin it leaves is on its tile,
		// and walking back onto it pays the ten points.
		Level("level11", "BP..");
		Run("wait 0.5", "fire", "move 1 0", "wait 1.2", "move 0 0", "wait 3.5");
		block b = GameObject.Find("block").GetComponent<block>();
		Assert.True(b.destroyed);
		// A destroyed block stays in the scene with its renderer off, so it is still found by name
		// and checked through its flag.
		Assert.False(b.renderer.enabled);
		Assert.NotNull(CoinOn(0, 0));
		Run("move -1 0", "wait 2.5");
		Assert.Null(CoinOn(0, 0));
		Assert.Equal(10, Get<int>(Player, "Score"));
		Assert.Contains(Engine.DrawList, d => d.Label && d.Name == "+10");
	}

	[Fact]
	public void BombInABlastGoesOffAtOnceAndTheBlastKillsThePlayerWhoseMenuRestarts()
	{
		Level("level11", "P....");
		Player.bombTotal = 2;
		// Bombs a tile apart, the second dropped 0.7 s after the first. At 3.9 s after the first
		// fire both are down, and by 4.2 s both are gone, only 3.5 s after the second was dropped.
		Run("wait 0.5", "fire", "move 1 0", "wait 0.5", "move 0 0", "wait 0.2", "fire", "move 1 0", "wait 0.5", "move 0 0");
		Run("wait 2.7");
		Assert.Equal(2, Tagged("Bomb").Length);
		Run("wait 0.3");
		Assert.Empty(Tagged("Bomb"));
		Assert.Equal(1, Get<int>(Player, "dead"));
		// The death menu is not up 2.5 s after the blast, but it is by 3.1 s.
		Run("wait 2.5");
		Assert.False(Get<bool>(Player, "MenuShown"));
		Run("wait 0.6");
		Assert.True(Get<bool>(Player, "MenuShown"));
		GameObject old = GameObject.Find("thePlayer");
		// The menu's restart button reloads the same level: the old player object is destroyed and
		// the new one starts alive.
		Run("click 760 400", "wait 0.3");
		Assert.Equal("level11", Application.loadedLevelName);
		Assert.False(old);
		Assert.Equal(0, Get<int>(Player, "dead"));
	}

	[Fact]
	public void SelfExplodingBlockBlastsOnAndSecretStairsLoadTheSecretLevel()
	{
		// X is the self-exploding block. Every Destruct-tagged block ending up destroyed shows the
		// blast carried on, and it uncovers stairs at (0,2).
		Level("level11",
			"XP..",
			"....",
			"S...");
		Run("wait 0.5", "fire", "move 1 0", "wait 1.2", "move 0 0", "wait 3.5");
		Assert.True(GameObject.FindGameObjectsWithTag("Destruct").All(b => b.GetComponent<block>().destroyed));
		GameObject stairs = Tagged("SecretStairs").Single();
		Assert.Equal(0, stairs.GetComponent<secretStairs>().tileX);
		Assert.Equal(2, stairs.GetComponent<secretStairs>().tileY);
		// Walk back to column 0 and down to row 2, onto the stairs, which load the secret level.
		Run("move -1 0", "wait 2.5", "move 0 -1", "wait 2");
		Assert.Equal("leBel13", Application.loadedLevelName);
	}

	[Fact]
	public void TwoBlocksBrokenTogetherPayFiveEachAndShowTheBannerB2()
	{
		// Blocks on both sides of the bomb break in one blast. Their 10 points together arrive
		// between 3.6 s and 4.1 s after the fire, with the banner drawn at texture offset y 0.
		Level("level11", "BPB");
		Run("wait 0.5", "fire", "move 0 -1", "wait 1.2", "move 0 0", "wait 3.1");
		Assert.Equal(0, Get<int>(Player, "Score"));
		Run("wait 0.5");
		Assert.Equal(10, Get<int>(Player, "Score"));
		Assert.Contains(Engine.DrawList, d => d.Label && d.Name == "+10");
		Assert.Contains(Engine.DrawList, d => d.Name == "refTexMenuArab" && d.Coords.y == 0);
	}

	[Fact]
	public void ShieldTakesTheBlastThenBlinksOutAfterTwoSeconds()
	{
		Level("level11", "P....");
		Run("wait 0.5");
		// The shield is placed one tile over, so the first move picks it up; the bomb is then
		// fired on the player's own tile.
		Spawn(Player.BonusShield, 1, 0);
		Run("move 1 0", "wait 0.6", "move 0 0", "wait 0.2", "fire", "wait 4.1");
		Assert.Equal(0, Get<int>(Player, "dead"));
		Renderer shield = Player.PlayerShield.renderer;
		bool hidden = false, shown = false;
		// Across 50 frames the shield's renderer must be seen both on and off, which is the blink.
		for (int i = 0; i < 50; i++)
		{
			Frames(1);
			hidden |= !shield.enabled;
			shown |= shield.enabled;
		}
		Assert.True(hidden && shown);
		Assert.Equal(1, Get<int>(Player, "playerShield"));
		// One more second ends the shield: the flag drops to 0 and the renderer stays off.
		Run("wait 1.1");
		Assert.Equal(0, Get<int>(Player, "playerShield"));
		Assert.False(shield.enabled);
	}

	[Fact]
	public void BombMarksItsBlastLinesForFiveSecondsStoppingAtBlocksAndWalls()
	{
		// Range 3 from (0,0): the mark of 5 covers (0,0) to the block at (2,0) and stops there,
		// and the wall at (0,1) stops the downward line.
		Level("level11",
			"P.B..",
			"#....");
		player pl = Player;
		pl.bombRange = 3;
		Run("wait 0.5", "fire");
		Assert.Equal(5, pl.GetBombMask(0, 0));
		Assert.Equal(5, pl.GetBombMask(1, 0));
		Assert.Equal(5, pl.GetBombMask(2, 0));
		Assert.Equal(0, pl.GetBombMask(3, 0));
		Assert.Equal(0, pl.GetBombMask(0, 1));
		// The mark counts down: it is still above zero 3.9 s later and zero after 5 s.
		Run("wait 3.9");
		Assert.True(pl.GetBombMask(1, 0) > 0);
		Run("wait 1.1");
		Assert.Equal(0, pl.GetBombMask(1, 0));
	}

	[Fact]
	public void BlastKillsAnEnemyNearItsTileNotOneNearThePlayer()
	{
		Level("level11",
			".....",
			".....",
			".....",
			".....",
			"...PE",
			"..E..");
		GameObject[] enemies = Tagged("Enemy");
		player pl = Player;
		// One 0.6 tile from the player, two tiles from the blast; one 0.55 tile off the blast's tile, far from the player.
		enemies[0].transform.position = new Vector3(pl.borderX - pl.tileSize * 3.6f, pl.borderY - pl.tileSize * 4, 50);
		enemies[1].transform.position = new Vector3(pl.borderX - pl.tileSize * 2, pl.borderY - pl.tileSize * 4.55f, 50);
		Frames(1);
		// A blast is spawned and initialised directly on (2,4), with no bomb, so only its own
		// contact test decides which enemy dies.
		GameObject blast = Spawn(pl.Explosion, 2, 4);
		blast.GetComponent<explosion>().Init(2, 4, 0, 0, pl.gameObject);
		Frames(1);
		// Distance is measured from the blast's tile, not from the player: 0.55 tile off counts as
		// a hit, two tiles does not.
		Assert.Equal(0, enemies[0].GetComponent<enemy>().dead);
		Assert.Equal(1, enemies[1].GetComponent<enemy>().dead);
	}
}
