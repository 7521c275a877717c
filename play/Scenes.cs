// The scenes as the scene files would hold them, built in code: every texture is a blank named
// placeholder, every sound silent.
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>The board of every level scene, 13 tiles by 9, one character a tile, tile (0,0) top
	/// left: . empty, P player, # wall, B block, S block over secret stairs to leBel13, X
	/// self-exploding block, c coin, E enemy, D enemy with a bomb, = lava bridge, L lava stone
	/// (it covers its own tile and the one to its left).</summary>
	public const string BuiltInMap =
		"P.c..B...B..E\n" +
		".#.#.#S#.#.#.\n" +
		"..B....c...B.\n" +
		".#.#.#.#.#.#.\n" +
		"...=..X....L.\n" +
		".#.#.#.#.#.#.\n" +
		".B...c....B..\n" +
		".#.#.#.#.#.#.\n" +
		"D...B.......c\n";

	/// <summary>
	/// Main replaces this with the contents of the --map file before Start runs, and it is read
	/// again each time a level is built.
	/// </summary>
	public static string Map = BuiltInMap;

	/// <summary>The scene builder the engine calls for Application.LoadLevel.</summary>
	public static void Build(string name)
	{
		// Any name but menu, leBel13 included, gets a level built from the same Map.
		if (name == "menu")
			Menu();
		else
			Level(Map);
	}

	static void Menu()
	{
		// The main script sits on the camera with three AudioSources beside it, and Fill gives its
		// Texture and GUISkin fields named placeholders.
		main m = MainCamera().AddComponent<main>();
		for (int i = 0; i < 3; i++) m.gameObject.AddComponent<AudioSource>();
		Fill(m);
		// ground has no Renderer, so Show never lists it.
		m.ground = new GameObject("ground");
		Fill(new GameObject("ArabTextures").AddComponent<ArabTextures>());
		GameObject fps = new GameObject("FPS");
		fps.AddComponent<GUIText>();
		fps.AddComponent<FPSCounter>();
		new GameObject("light").AddComponent<light>();
	}

	static void Level(string map)
	{
		MainCamera();
		GameObject p = new GameObject("thePlayer");
		p.transform.localScale = new Vector3(128, 128, 1);
		p.AddComponent<Renderer>();
		player pl = p.AddComponent<player>();
		p.AddComponent<anim>();
		for (int i = 0; i < 12; i++) p.AddComponent<AudioSource>();
		Fill(pl);
		pl.AllowBonusShield = true;
		pl.AllowBonusFog = true;

		// Templates made with Engine.Prefab stay out of the scene and are only copied by
		// Instantiate; this one explosion template is shared by the player, the bomb template and
		// every block.
		GameObject blast = Piece(Engine.Prefab("Explosion"), "Untagged");
		blast.AddComponent<anim>();
		blast.AddComponent<explosion>();
		GameObject stairs = Piece(Engine.Prefab("Stairs"), "SecretStairs");
		stairs.AddComponent<secretStairs>();
		pl.Explosion = blast;
		pl.Bomb = Piece(Engine.Prefab("Bomb"), "Bomb");
		// Instantiate copies the Renderer field by field, so each bomb copied from this template
		// also starts with its renderer off.
		pl.Bomb.renderer.enabled = false;
		pl.Bomb.AddComponent<bomb>().Explosion = blast;
		pl.Block = Block(Engine.Prefab("Block"), blast, stairs);
		pl.Coin = Piece(Engine.Prefab("Coin"), "Coin");
		pl.Coin.AddComponent<coin>();
		pl.EnemyDead = Engine.Prefab("EnemyDead");
		pl.EnemyDead.AddComponent<AudioSource>();
		pl.BonusBomb = Bonus<bonusBomb>("BonusBomb");
		pl.BonusFire = Bonus<bonusFire>("BonusFire");
		pl.BonusSpeed = Bonus<bonusSpeed>("BonusSpeed");
		pl.BonusShield = Bonus<bonusShield>("BonusShield");
		pl.BonusFog = Bonus<bonusFog>("BonusFog");
		pl.BonusSlow = Bonus<bonusSlow>("BonusSlow");
		pl.ScoreUp = Engine.Prefab("ScoreUp");
		Fill(pl.ScoreUp.AddComponent<scoreUp>());
		// Hidden pieces are in the scene, but Show skips them while their renderers stay off.
		pl.Arrow1 = Hidden("Arrow1");
		pl.Arrow2 = Hidden("Arrow2");
		pl.Arrow3 = Hidden("Arrow3");
		pl.PlayerShield = Hidden("PlayerShield");
		Fill(new GameObject("ArabTextures").AddComponent<ArabTextures>());
		new GameObject("GoogleAnalytics").AddComponent<GoogleAnalytics>();

		// This is the default spot, the top-left tile, for a map with no P; the player sits 8
		// units above the pieces and at z 100 against their 50.
		p.transform.position = new Vector3(pl.borderX, pl.borderY + 8, 100);
		// Removing \r lets CRLF files parse. Rows past BOARD_H and characters past BOARD_W are
		// dropped, short rows leave the rest empty, and the empty row after a trailing newline
		// adds nothing.
		string[] rows = map.Replace("\r", "").Split('\n');
		for (int ty = 0; ty < rows.Length && ty < player.BOARD_H; ty++)
			for (int tx = 0; tx < rows[ty].Length && tx < player.BOARD_W; tx++)
			{
				// World coordinates fall as tile indices rise, so tile (2,1) lands at borderX
				// minus two tileSize and borderY minus one tileSize.
				Vector3 at = new Vector3(pl.borderX - pl.tileSize * tx, pl.borderY - pl.tileSize * ty, 50);
				char c = rows[ty][tx];
				GameObject g = null;
				// P only moves the player, and several Ps leave it at the last one; '.' and any
				// unknown character make nothing, as g stays null.
				if (c == 'P')
					p.transform.position = new Vector3(at.x, at.y + 8, 100);
				else if (c == '#')
					(g = Piece(new GameObject("wall"), "Untagged")).AddComponent<wall>();
				else if (c == 'B' || c == 'S' || c == 'X')
				{
					block b = (g = Block(new GameObject("block"), blast, stairs)).GetComponent<block>();
					// S sets SecretStairs and X sets selfExplosion to 2; a plain B leaves both
					// off.
					b.SecretStairs = c == 'S';
					b.selfExplosion = c == 'X' ? 2 : 0;
				}
				else if (c == 'c')
					(g = Piece(new GameObject("coin"), "Coin")).AddComponent<coin>();
				else if (c == 'E' || c == 'D')
				{
					g = Piece(new GameObject("enemy"), "Enemy");
					g.AddComponent<AudioSource>();
					// D gets one bomb to drop, E none.
					g.AddComponent<enemy>().bombTotal = c == 'D' ? 1 : 0;
				}
				else if (c == '=')
				{
					g = Piece(new GameObject("lavabridge"), "LavaBridge");
					g.AddComponent<AudioSource>();
					g.AddComponent<lavabridge>();
				}
				else if (c == 'L')
					(g = Piece(new GameObject("lavastone"), "lava2x1")).AddComponent<lavastone>();
				if (g != null) g.transform.position = at;
			}
	}

	static GameObject MainCamera()
	{
		// The MainCamera tag is what Camera.main searches for.
		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		return cam;
	}

	// Every Texture and GUISkin field gets a placeholder named after the field.
	static void Fill(object script)
	{
		// GetFields sees only public fields, and the field type must match exactly, so private
		// fields and fields of a derived type stay unset.
		foreach (FieldInfo f in script.GetType().GetFields())
			if (f.FieldType == typeof(Texture))
				f.SetValue(script, new Texture(f.Name));
			else if (f.FieldType == typeof(GUISkin))
				f.SetValue(script, new GUISkin(f.Name));
	}

	static GameObject Piece(GameObject g, string tag)
	{
		// The added Renderer is enabled by default, which is what lets Show list the piece.
		g.tag = tag;
		g.AddComponent<Renderer>();
		return g;
	}

	static GameObject Hidden(string name)
	{
		GameObject g = Piece(new GameObject(name), "Untagged");
		g.renderer.enabled = false;
		return g;
	}

	static GameObject Bonus<T>(string name) where T : Component, new()
	{
		GameObject g = Piece(Engine.Prefab(name), name);
		g.AddComponent<T>();
		return g;
	}

	static GameObject Block(GameObject g, GameObject blast, GameObject stairs)
	{
		// Every block shares the tag Destruct, the one explosion and stairs templates, and leBel13
		// as its secret level.
		Piece(g, "Destruct").AddComponent<AudioSource>();
		block b = g.AddComponent<block>();
		b.Explosion = blast;
		b.Stairs = stairs;
		b.SecretLevelName = "leBel13";
		return g;
	}
}
