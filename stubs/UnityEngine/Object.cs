// Stand-in for Unity 4's UnityEngine objects: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0);
		}

		public static void Destroy(Object obj, float t)
		{
			GameObject go = obj as GameObject;
			if (obj is Component) go = ((Component)obj).gameObject;
			if (go != null) Host.Destroy(go, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (target is Component) go = ((Component)target).gameObject;
			// Marks the root of any object as kept. Unity applies this only to root objects and
			// warns otherwise.
			go.transform.root.gameObject.kept = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied here, and the rotation is ignored. Unity also clones
			// components.
			GameObject source = (GameObject)original;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, copies);
			foreach (KeyValuePair<Object, Object> pair in copies)
			{
				// Animation components are not copied field by field, so a copy's Animation starts
				// without its clips, unlike in Unity.
				if (pair.Key is Component && !(pair.Key is Transform) && !(pair.Key is Animation)) CopyFields((Component)pair.Key, (Component)pair.Value, copies);
			}
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name);
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.active = source.active;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (!(c is Transform)) copies[c] = copy.AddComponent(c.GetType());
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, copies);
			return copy;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> copies)
		{
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(source);
					if (value is Object && copies.ContainsKey((Object)value)) value = copies[(Object)value];
					f.SetValue(copy, value);
				}
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool destroyed;
		internal bool kept;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			Host.objects.Add(this);
			transform = (Transform)AddComponent(typeof(Transform));
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// Only sets the flag. No OnEnable or OnDisable is called, and Awake waits for
			// Host.Frame.
			active = value;
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Host.components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Animation animation
		{
			// Adds the component when it is missing. Unity's property returns null then.
			get { return GetComponent<Animation>() ?? AddComponent<Animation>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>() ?? AddComponent<AudioSource>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.objects)
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken;
		internal bool started;

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform { get { return gameObject.transform; } }

		public Animation animation { get { return gameObject.animation; } }

		public AudioSource audio { get { return gameObject.audio; } }

		public Collider collider { get { return gameObject.collider; } }

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public Vector3 position
		{
			// Adds parent positions only and ignores rotation and scale, which Unity applies.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Quaternion rotation
		{
			get { return Quaternion.identity; }
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return new Matrix4x4(new Vector3(0, 0, 0) - position); }
		}

		public Transform Find(string name)
		{
			foreach (Transform child in children)
			{
				// Searches direct children only. Unity's Find also takes a path with slashes.
				if (child.name == name) return child;
			}
			return null;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double until;
		internal int frame;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.owner = this;
			c.routine = routine;
			Host.routines.Add(c);
			Host.Step(c);
			return c;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public static void print(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
