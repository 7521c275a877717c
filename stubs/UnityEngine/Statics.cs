// Stand-in for the Unity engine's static services, not the engine: time, input, screen, GUI draw
// list, saved settings, scene loading and the log. The setters marked "for the start" are the start's
// (and the tests') way in; the scripts only read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1;

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = time = realtimeSinceStartup = 0;
			frameCount = 0;
			timeScale = 1;
		}
	}

	public enum KeyCode { Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>Keys, mouse button, Fire1 and a finger's Began, Moved or Ended last one frame; axes,
	/// acceleration and a resting finger (Stationary) stay until changed.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<string> buttons = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<Touch> touches = new List<Touch>();
		static bool mouseDown;

		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; set; }
		public static int touchCount { get { return touches.Count; } }

		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown;
		}

		public static bool GetButton(string buttonName)
		{
			return buttons.Contains(buttonName);
		}

		public static float GetAxis(string axisName)
		{
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		/// <summary>For the start: the key is down this frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keys.Add(key);
		}

		/// <summary>For the start: the button is pressed this frame.</summary>
		public static void PressButton(string buttonName)
		{
			buttons.Add(buttonName);
		}

		/// <summary>For the start: the left button goes down this frame at x, y (y from the bottom).</summary>
		public static void Click(float x, float y)
		{
			mouseDown = true;
			mousePosition = new Vector3(x, y, 0);
		}

		/// <summary>For the start: the axis reads value until changed.</summary>
		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		/// <summary>For the start: the one finger, at position (y from the bottom).</summary>
		public static void SetTouch(TouchPhase phase, Vector2 position)
		{
			touches.Clear();
			touches.Add(new Touch { phase = phase, position = position });
		}

		internal static void EndFrame()
		{
			keys.Clear();
			buttons.Clear();
			mouseDown = false;
			touches.RemoveAll(t => t.phase == TouchPhase.Ended);
			for (int i = 0; i < touches.Count; i++)
				touches[i] = new Touch { phase = TouchPhase.Stationary, position = touches[i].position };
		}

		internal static void Reset()
		{
			EndFrame();
			axes.Clear();
			touches.Clear();
			acceleration = new Vector3(0, 0, 0);
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		/// <summary>Set by the start (1280x752 unless told otherwise).</summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 752;
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	/// <summary>In memory for the run.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}

		public static void DeleteAll()
		{
			ints.Clear();
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		/// <summary>The scene is loaded at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.PendingLevel = name;
		}

		public static void Quit()
		{
			Engine.Quit = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>Each call adds an entry to the frame's draw list; a null texture draws nothing.</summary>
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin;

		public static void Label(Rect position, string text)
		{
			Engine.DrawList.Add(new Drawn { Name = text, Label = true, Where = matrix.Apply(position) });
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			DrawTextureWithTexCoords(position, image, new Rect(0, 0, 1, 1), true);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend)
		{
			if (image != null)
				Engine.DrawList.Add(new Drawn { Name = image.name, Where = matrix.Apply(position), Coords = texCoords });
		}
	}

	public enum EventType { Repaint }

	/// <summary>OnGUI runs once a frame here, as the repaint pass, so the current event is always Repaint.</summary>
	public class Event
	{
		public static readonly Event current = new Event();
		public EventType type = EventType.Repaint;
	}
}
