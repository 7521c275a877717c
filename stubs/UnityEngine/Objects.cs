// Stand-in for the Unity engine's objects and components, not the engine: only the members that the
// scripts call, keeping the rules they depend on (Destroy at the end of the frame, Instantiate copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool Gone { get { return destroyed; } }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.Gone;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return o is Object other ? this == other : o == null && !this;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>The object leaves the scene at the end of the frame; until then it is still found.</summary>
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			// Only a GameObject is marked here, so destroying a Component does nothing in this
			// stub, unlike Unity, which removes the component from its object.
			if (go != null) go.pendingDestroy = true;
		}

		/// <summary>A copy of the GameObject in the scene: same name and tag, each component copied field by field.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied here, and any other Object fails the cast; Unity
			// also accepts a Component and returns the copy's matching component.
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name) { tag = source.tag };
			copy.components.Clear();
			foreach (Component c in source.components)
			{
				Component k = c.Copy();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool pendingDestroy;

		/// <summary>A new GameObject is in the scene.</summary>
		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.Scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.OfType<T>().ToArray();
		}

		/// <summary>Calls the method on every MonoBehaviour of the object.</summary>
		public void SendMessage(string methodName)
		{
			// A method that no behaviour has is skipped silently here, while Unity by default logs
			// an error when nothing receives the message.
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
				Engine.Send(b, methodName);
		}

		public static GameObject Find(string name)
		{
			return Engine.Scene.FirstOrDefault(g => g.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Scene.Where(g => g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		internal override bool Gone { get { return ReferenceEquals(gameObject, null) || gameObject.destroyed; } }

		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return gameObject.GetComponents<T>();
		}

		internal virtual Component Copy()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		/// <summary>Runs the routine to its first yield at once; WaitForSeconds waits scaled time, any other yield one frame.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartRoutine(this, routine);
		}

		internal override Component Copy()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.started = false;
			return copy;
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public void Translate(float x, float y, float z)
		{
			// The offsets are added along world axes whatever the rotation, unlike Unity, whose
			// Translate moves along the object's own axes by default.
			position = new Vector3(position.x + x, position.y + y, position.z + z);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}
	}

	public class Material
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			offsets[propertyName] = offset;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 offset;
			offsets.TryGetValue(propertyName, out offset);
			return offset;
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			scales[propertyName] = scale;
		}

		internal Material Copy()
		{
			Material copy = new Material();
			foreach (KeyValuePair<string, Vector2> kv in offsets) copy.offsets[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Vector2> kv in scales) copy.scales[kv.Key] = kv.Value;
			return copy;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		internal override Component Copy()
		{
			Renderer copy = (Renderer)base.Copy();
			copy.material = material.Copy();
			return copy;
		}
	}

	/// <summary>Nothing is heard; it only keeps whether it plays.</summary>
	public class AudioSource : Component
	{
		public float pitch = 1;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Play(ulong delay)
		{
			// The delay, which Unity counts in samples, is ignored here.
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}
	}

	public class Camera : Component
	{
		public float orthographicSize;

		/// <summary>The Camera on the object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
				return cameras.Length > 0 ? cameras[0].GetComponent<Camera>() : null;
			}
		}
	}

	public class GUIText : Component
	{
		public string text;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	/// <summary>Accepted and not enforced.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent)
		{
		}
	}
}
