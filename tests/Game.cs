using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh run for each test: the engine, saved settings and the scripts' statics as at a new
/// start. Commands go through the start's own command runner.
/// </summary>
public abstract class Game
{
	protected readonly StringWriter Output = new StringWriter();

	protected Game()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Screen.SetResolution(1280, 752, false);
		Scenes.Map = Scenes.BuiltInMap;
		Engine.SceneBuilder = Scenes.Build;
		SetStatic(typeof(main), "menuScreen", 0);
		SetStatic(typeof(main), "menuScreensOffset", 0f);
		SetStatic(typeof(main), "gameStarted", false);
		main.SETTING_Max_Level = 11;
		main.SETTING_Stars = 0;
		player.SETTING_Sound_On = true;
		player.SETTING_Use_Accelerometer = false;
		player.SETTING_OSC_RIGHT = true;
		player.SETTING_FPS = false;
	}

	/// <summary>The start: the menu scene.</summary>
	protected void StartMenu()
	{
		Program.Start();
	}

	/// <summary>A level scene with a board of its own (rows of up to 13 tiles; the rest is empty). A
	/// board without enemies gets one caged in the bottom right corner, or the level is won at once.</summary>
	protected void Level(string name, params string[] rows)
	{
		List<string> board = rows.ToList();
		if (!rows.Any(r => r.IndexOfAny(new[] { 'E', 'D' }) >= 0))
		{
			while (board.Count < 7) board.Add("");
			board.Add("............#");
			board.Add("...........#E");
		}
		Scenes.Map = string.Join("\n", board);
		Engine.Load(name);
	}

	protected void Run(params string[] lines)
	{
		foreach (string line in lines) Program.Run(line, Output);
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.Step(Program.FrameTime);
	}

	protected static player Player
	{
		get { return GameObject.Find("thePlayer").GetComponent<player>(); }
	}

	protected static T Get<T>(object script, string field)
	{
		return (T)script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(script);
	}

	protected static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	protected static GameObject[] Tagged(string tag)
	{
		return GameObject.FindGameObjectsWithTag(tag);
	}

	protected static Drawn[] Drawn(string name)
	{
		return Engine.DrawList.Where(d => d.Name == name).ToArray();
	}

	/// <summary>A piece put on tile (x, y) from one of the player's prefabs, as player.cs spawns them.</summary>
	protected static GameObject Spawn(GameObject prefab, int x, int y)
	{
		player pl = Player;
		return (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(pl.borderX - pl.tileSize * x, pl.borderY - pl.tileSize * y, 50), Quaternion.identity);
	}
}
