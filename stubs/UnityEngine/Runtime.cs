// Stand-in for Unity 4's Time, Application, Screen, Input, Camera, Physics, Collider, TextMesh and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;
		static double unscaled;
		public static float timeScale = 1;
		public static float deltaTime;

		public static float realtimeSinceStartup { get { return (float)unscaled; } }

		internal static void Advance(float dt)
		{
			unscaled += dt;
			deltaTime = dt * timeScale;
			now += deltaTime;
		}

		internal static void Reset()
		{
			now = 0;
			unscaled = 0;
			deltaTime = 0;
			timeScale = 1;
		}
	}

	public static class Application
	{
		public static string loadedLevelName;

		public static void LoadLevel(string name)
		{
			Host.pendingLevel = name;
		}

		public static void Quit()
		{
			Host.quit = true;
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static int touchCount { get { return Host.touches.Length; } }

		public static Touch[] touches { get { return (Touch[])Host.touches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			return Host.touches[index];
		}

		public static bool GetKeyUp(KeyCode key)
		{
			// At most one key per frame, set through Host.keyUp.
			return key != KeyCode.None && Host.keyUp == key;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Collider collider;
		public Vector3 point;
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				// Returns the camera of any active object, the first in creation order. Unity
				// takes the first enabled camera tagged MainCamera.
				foreach (GameObject go in Host.ActiveObjects())
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null) return c;
				}
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			// The screen point becomes world x and y directly, whatever the camera. Unity projects
			// it through the camera.
			return new Ray(new Vector3(position.x, position.y, -1000), new Vector3(0, 0, 1));
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public static class Physics
	{
		// The nearest enabled box on an active object that holds the ray's x and y (scale is ignored).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (GameObject go in Host.ActiveObjects())
			{
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box == null || !box.enabled) continue;
				Vector3 p = go.transform.position;
				if (Mathf.Abs(ray.origin.x - p.x) > box.size.x / 2 || Mathf.Abs(ray.origin.y - p.y) > box.size.y / 2 || p.z >= nearest) continue;
				nearest = p.z;
				hitInfo.transform = go.transform;
				hitInfo.collider = box;
				hitInfo.point = new Vector3(ray.origin.x, ray.origin.y, p.z);
			}
			return hitInfo.transform != null;
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;

		static PlayerPrefs()
		{
			Load();
		}

		static string path
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt"); }
		}

		internal static void Load()
		{
			values = new Dictionary<string, int>();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
			}
		}

		static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in values) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(path, lines);
		}

		public static int GetInt(string key)
		{
			int value;
			return values.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			// Writes the file on every SetInt. Unity writes on PlayerPrefs.Save or when quitting.
			Save();
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}
	}
}
