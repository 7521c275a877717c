// Stand-in for the Unity engine, not the engine: the scene, one frame, and the hooks that the start
// (play/) uses to build scenes and read what is drawn. No rendering, no sound, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>One entry of a frame's draw list: a texture's name or a label's text, where it lands on
	/// the screen (GUI.matrix applied) and which part of the texture is drawn.</summary>
	public class Drawn
	{
		public string Name;
		public bool Label;
		public Rect Where;
		public Rect Coords;

		public override string ToString()
		{
			return (Label ? "label \"" + Name + "\"" : "texture " + Name + " part " + Coords) + " at " + Where;
		}
	}

	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour Owner;
			public IEnumerator Body;
			public float Until;
			public int Frame;
		}

		internal static readonly List<GameObject> Scene = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal static string PendingLevel;
		internal static System.Random Rng = new System.Random(1);

		/// <summary>The draw list of the last frame's OnGUI calls.</summary>
		public static readonly List<Drawn> DrawList = new List<Drawn>();
		/// <summary>Builds the scene of that name; the start registers it.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Set by Application.Quit().</summary>
		public static bool Quit;

		public static IReadOnlyList<GameObject> SceneObjects { get { return Scene; } }

		/// <summary>A GameObject kept out of the scene: not found, not updated, only copied by Instantiate.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			Scene.Remove(go);
			return go;
		}

		/// <summary>Empties the scene and loads the named one through SceneBuilder.</summary>
		public static void Load(string name)
		{
			foreach (GameObject go in Scene) go.destroyed = true;
			Scene.Clear();
			routines.Clear();
			Application.loadedLevelName = name;
			SceneBuilder(name);
		}

		/// <summary>A fresh run: empty scene, time and input at zero, the same random seed.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Scene) go.destroyed = true;
			Scene.Clear();
			routines.Clear();
			DrawList.Clear();
			PendingLevel = null;
			Quit = false;
			Rng = new System.Random(1);
			Time.Reset();
			Input.Reset();
		}

		/// <summary>One frame of dt real seconds.</summary>
		public static void Step(float dt)
		{
			Time.Advance(dt);
			// Objects leave the scene only at the end of a frame, so the snapshot holds live ones.
			List<MonoBehaviour> behaviours = Scene.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in behaviours)
				if (!b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
			foreach (MonoBehaviour b in behaviours)
				Send(b, "Update");
			foreach (Routine r in routines.ToList())
				if (Time.frameCount > r.Frame && Time.time >= r.Until && !Resume(r))
					routines.Remove(r);
			DrawList.Clear();
			foreach (MonoBehaviour b in behaviours)
			{
				GUI.matrix = Matrix4x4.identity;
				Send(b, "OnGUI");
			}
			foreach (GameObject go in Scene.Where(g => g.pendingDestroy).ToList())
			{
				Scene.Remove(go);
				go.destroyed = true;
			}
			routines.RemoveAll(r => r.Owner.gameObject.destroyed);
			if (PendingLevel != null)
			{
				string level = PendingLevel;
				PendingLevel = null;
				Load(level);
			}
			Input.EndFrame();
		}

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { Owner = owner, Body = body };
			if (Resume(r)) routines.Add(r);
		}

		// Runs the coroutine to its next yield; false once it has ended.
		static bool Resume(Routine r)
		{
			if (!r.Body.MoveNext()) return false;
			WaitForSeconds wait = r.Body.Current as WaitForSeconds;
			r.Until = wait != null ? Time.time + wait.seconds : float.MinValue;
			r.Frame = Time.frameCount;
			return true;
		}

		/// <summary>Calls the named parameterless method of the behaviour, private ones included, if it has one.</summary>
		internal static void Send(MonoBehaviour b, string message)
		{
			(Type, string) key = (b.GetType(), message);
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
				messages[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null) method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
}
