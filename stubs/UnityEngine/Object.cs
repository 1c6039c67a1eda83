// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform): only the members the game's scripts call, plus
// GameObject.AddComponent for building a scene. The loop that runs the scripts is in Loop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		//False when null or destroyed, as in Unity
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return a ? (object)a == b : !b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		//Copies the original's GameObject with its components; fields that pointed at the original's own
		//GameObject or components point at the copy's
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = (GameObject)source.MemberwiseClone();
			copy.name = source.name + "(Clone)";
			var map = new Dictionary<object, object> { { source, copy } };
			// Only this one GameObject and its components are copied here; its children are not.
			// Unity's Instantiate copies the whole child hierarchy.
			copy.components = source.components.Select(c => { object k = c.MemberwiseClone(); map[c] = k; return (Component)k; }).ToList();
			foreach (Component k in copy.components)
				for (Type t = k.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(k) is object v && map.TryGetValue(v, out object n)) f.SetValue(k, n);
			copy.transform.parent = null;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Loop.Add(copy);
			return (Object)map[original];
		}

		/// <summary>
		/// The object is taken out of the scene and marked destroyed at once in this stub. Unity
		/// defers the actual destruction until after the current frame's update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (GameObject child in Loop.scene.ToArray())
					if (child.transform.parent == go.transform) Destroy(child);
				Loop.scene.Remove(go);
				foreach (Component c in go.components) c.destroyed = true;
			}
			else ((Component)obj).gameObject.components.Remove((Component)obj);
			obj.destroyed = true;
		}

		public static void Destroy(Object obj, float t)
		{
			Loop.Later(obj, t);
		}
	}

	public enum SendMessageOptions { DontRequireReceiver }

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public bool active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Loop.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			if (Loop.scene.Contains(this)) Loop.Call(c, "Awake");
			return c;
		}

		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public bool CompareTag(string t) { return tag == t; }

		//Calls the named method on each script, the value converted to its parameter's type
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (Component c in components.ToArray())
			{
				// Only public methods are found here. Unity's SendMessage also reaches private
				// methods of the receiving scripts.
				MethodInfo m = c.GetType().GetMethod(methodName);
				if (m != null) m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, new[] { Convert.ChangeType(value, m.GetParameters()[0].ParameterType) }, null);
			}
		}

		public static GameObject Find(string name) { return Loop.scene.FirstOrDefault(g => g.active && g.name == name); }
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub. Unity throws an exception
		/// instead.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Loop.scene.Where(g => g.active && g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine) { Loop.Resume(new Loop.Routine { owner = this, body = routine }); }
	}

	//Positions and rotations are held relative to the parent
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		private Transform parentT;

		public Transform parent
		{
			get { return parentT; }
			set { Vector3 p = position; Quaternion r = rotation; parentT = value; position = p; rotation = r; }
		}

		public Vector3 position
		{
			get { return parentT ? parentT.position + parentT.rotation * localPosition : localPosition; }
			set { localPosition = parentT ? Quaternion.Inverse(parentT.rotation) * (value - parentT.position) : value; }
		}

		public Quaternion rotation
		{
			get { return parentT ? parentT.rotation * localRotation : localRotation; }
			set { localRotation = parentT ? Quaternion.Inverse(parentT.rotation) * value : value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
	}
}
