// The start: it does the engine's part for the game's scripts. It loads the scene "menu", then runs
// the commands read from standard input, one a line, at 50 frames a second of game time, until the
// input ends or the game quits.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public const float FrameTime = 0.02f;

	public static int Main(string[] args)
	{
		for (int i = 0; i < args.Length; i += 2)
		{
			string value = i + 1 < args.Length ? args[i + 1] : "";
			string[] size = value.Split('x');
			int w, h;
			if (args[i] == "--size" && size.Length == 2 && int.TryParse(size[0], out w) && int.TryParse(size[1], out h))
				Screen.SetResolution(w, h, false);
			else if (args[i] == "--map" && value != "")
				Scenes.Map = File.ReadAllText(value);
			else
			{
				Console.Error.WriteLine("usage: play [--size WxH] [--map FILE] < commands");
				return 2;
			}
		}
		Start();
		string line;
		while (!Engine.Quit && (line = Console.ReadLine()) != null)
			Run(line, Console.Out);
		return 0;
	}

	/// <summary>Registers the scene builder and loads the menu.</summary>
	public static void Start()
	{
		Engine.SceneBuilder = Scenes.Build;
		Engine.Load("menu");
	}

	/// <summary>Runs one command line; what show prints, and complaints, go to output.</summary>
	public static void Run(string line, TextWriter output)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		float a = 0, b = 0;
		KeyCode key = KeyCode.Escape;
		TouchPhase phase = TouchPhase.Began;
		bool ok = w[0] == "fire" || w[0] == "show"
			|| (w[0] == "key" && w.Length == 2 && Enum.TryParse(w[1], out key))
			|| (w[0] == "wait" && w.Length == 2 && Number(w[1], out a))
			|| ((w[0] == "click" || w[0] == "move" || w[0] == "tilt") && w.Length == 3 && Number(w[1], out a) && Number(w[2], out b))
			|| (w[0] == "touch" && w.Length == 4 && (w[1] == "began" || w[1] == "moved" || w[1] == "ended")
				&& Enum.TryParse(w[1], true, out phase) && Number(w[2], out a) && Number(w[3], out b));
		if (!ok)
		{
			output.WriteLine("? " + line + "  (commands: click X Y, key NAME, move H V, fire, touch began|moved|ended X Y, tilt X Y, wait S, show)");
			return;
		}
		switch (w[0])
		{
			case "click":
				Input.Click(a, Screen.height - b);
				Engine.Step(FrameTime);
				break;
			case "key":
				Input.PressKey(key);
				Engine.Step(FrameTime);
				break;
			case "move":
				Input.SetAxis("Horizontal", a);
				Input.SetAxis("Vertical", b);
				break;
			case "fire":
				Input.PressButton("Fire1");
				Engine.Step(FrameTime);
				break;
			case "touch":
				Input.SetTouch(phase, new Vector2(a, Screen.height - b));
				Engine.Step(FrameTime);
				break;
			case "tilt":
				Input.acceleration = new Vector3(a, b, 0);
				break;
			case "wait":
				for (int n = (int)Math.Round(a / FrameTime); n > 0 && !Engine.Quit; n--)
					Engine.Step(FrameTime);
				break;
			case "show":
				Show(output);
				break;
		}
	}

	static bool Number(string s, out float value)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	/// <summary>The scene's name, the last frame's draw list, and every object whose renderer is on.</summary>
	public static void Show(TextWriter output)
	{
		output.WriteLine("scene " + Application.loadedLevelName);
		foreach (Drawn d in Engine.DrawList)
			output.WriteLine("  " + d + Box(d));
		GameObject thePlayer = GameObject.Find("thePlayer");
		player pl = thePlayer != null ? thePlayer.GetComponent<player>() : null;
		foreach (GameObject g in Engine.SceneObjects)
		{
			if (g.renderer == null || !g.renderer.enabled) continue;
			Vector3 at = g.transform.position;
			string where = pl == null ? " at " + at
				: g == thePlayer ? " tile " + pl.tileX + "," + pl.tileY
				: " tile " + -(int)Math.Round((at.x - pl.borderX) / pl.tileSize) + "," + -(int)Math.Round((at.y - pl.borderY) / pl.tileSize);
			output.WriteLine("  object " + g.name + " tag " + g.tag + where);
		}
	}

	// The level boxes of the menu: the atlas cell says locked, current, or played with its stars.
	static string Box(Drawn d)
	{
		if (d.Name != "TexBoxes") return "";
		if (d.Coords.y == 0) return d.Coords.x == 0 ? "  locked" : "  current";
		return "  played, " + (int)(d.Coords.x * 4) + " stars";
	}
}
