// Stand-in only, not a Unity type: what Unity's player does for the scripts. The player drives it: scene builders, frames, touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static Touch[] touches = new Touch[0];
		public static KeyCode keyUp;
		public static int loads;
		public static bool quit;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<KeyValuePair<GameObject, double>> destroys = new List<KeyValuePair<GameObject, double>>();
		internal static string pendingLevel;
		internal static int frame;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void Reset()
		{
			objects.Clear();
			components.Clear();
			routines.Clear();
			destroys.Clear();
			touches = new Touch[0];
			keyUp = KeyCode.None;
			pendingLevel = null;
			loads = 0;
			quit = false;
			Time.Reset();
			Application.loadedLevelName = null;
			PlayerPrefs.Load();
		}

		// A prefab: kept out of the scene, it never runs and no ray hits it; Instantiate copies it into the scene.
		public static GameObject Prefab(GameObject go)
		{
			Unlist(go);
			return go;
		}

		// The scene objects that are active and not destroyed, in creation order.
		public static List<GameObject> ActiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in objects)
			{
				if (go.activeInHierarchy) list.Add(go);
			}
			return list;
		}

		public static void Load(string level)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null && !go.kept) DestroyNow(go);
			}
			if (!scenes.ContainsKey(level)) throw new ArgumentException("No scene named " + level);
			scenes[level]();
			Application.loadedLevelName = level;
			loads++;
		}

		public static void Frame(float dt)
		{
			frame++;
			Time.Advance(dt);
			Component[] list = components.ToArray();
			foreach (Component c in list)
			{
				// Awake waits for the next Frame here. Unity calls it as soon as an object is
				// loaded, instantiated or activated.
				if (c is MonoBehaviour && !c.awoken && c.gameObject.activeInHierarchy)
				{
					c.awoken = true;
					Call(c, "Awake");
				}
			}
			foreach (Component c in list)
			{
				if (c.awoken && !c.started && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy)
				{
					c.started = true;
					IEnumerator routine = Call(c, "Start") as IEnumerator;
					if (routine != null) ((MonoBehaviour)c).StartCoroutine(routine);
				}
			}
			foreach (Component c in list)
			{
				if (c.started && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Call(c, "Update");
			}
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.owner.gameObject.destroyed || !c.owner.gameObject.activeInHierarchy) routines.Remove(c);
				else if (c.frame < frame && Time.now >= c.until) Step(c);
			}
			foreach (Component c in components.ToArray())
			{
				if (!c.gameObject.activeInHierarchy) continue;
				if (c is Animation) ((Animation)c).Advance(Time.deltaTime);
				if (c is AudioSource) ((AudioSource)c).Advance(dt);
			}
			foreach (KeyValuePair<GameObject, double> d in destroys.ToArray())
			{
				if (Time.now >= d.Value)
				{
					destroys.Remove(d);
					DestroyNow(d.Key);
				}
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				Load(level);
			}
		}

		internal static void Step(Coroutine c)
		{
			c.frame = frame;
			if (!c.routine.MoveNext())
			{
				routines.Remove(c);
				return;
			}
			// Only WaitForSeconds delays. Any other yield, even a Coroutine, resumes on the next
			// frame, whereas Unity waits for a yielded Coroutine to finish.
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.until = wait == null ? 0 : Time.now + wait.seconds;
		}

		internal static void Destroy(GameObject go, float t)
		{
			// A zero delay destroys at once here. Unity defers it to the end of the frame.
			if (t <= 0) DestroyNow(go);
			else destroys.Add(new KeyValuePair<GameObject, double>(go, Time.now + t));
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			go.destroyed = true;
			go.transform.parent = null;
			Unlist(go);
		}

		// Takes an object and its children out of the scene: they no longer run, and no ray or Find reaches them.
		static void Unlist(GameObject go)
		{
			objects.Remove(go);
			foreach (Component c in go.components) components.Remove(c);
			foreach (Transform child in go.transform.children) Unlist(child.gameObject);
		}

		static object Call(Component c, string name)
		{
			string key = c.GetType().FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				methods[key] = m;
			}
			if (m == null) return null;
			try
			{
				return m.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				// The exception escapes and ends the frame. Unity logs a script's exception and
				// goes on with the other scripts.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}
	}
}
