// Stand-in for the engine's player loop (the host's part, not a Unity API): it holds the scene
// and runs it one physics step of Time.deltaTime a call. Awake runs when a script is added to the
// scene, Start before its first step; then FixedUpdate and Update on active objects, coroutines,
// rigidbodies moved by their velocity, OnCollisionEnter on first contact, delayed destroys.
// A prefab is an object taken out of the scene: the loop does not run it, only its copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

public static class Loop
{
	internal class Routine
	{
		public MonoBehaviour owner;
		public IEnumerator body;
		public int wake;
	}

	internal static List<GameObject> scene = new List<GameObject>();
	internal static int step;
	internal static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
	private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
	private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
	private static List<Routine> routines = new List<Routine>();
	private static List<(Object obj, int step)> later = new List<(Object, int)>();

	public static GameObject Prefab(GameObject go)
	{
		scene.Remove(go);
		return go;
	}

	//Empties the scene and starts the clock again
	public static void Reset()
	{
		scene.Clear();
		ignored.Clear();
		touching.Clear();
		started.Clear();
		routines.Clear();
		later.Clear();
		step = 0;
	}

	public static void Run(float seconds)
	{
		for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Step();
	}

	public static void Step()
	{
		foreach (MonoBehaviour b in Scripts())
			if (Runs(b) && started.Add(b) && Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
		foreach (string method in new[] { "FixedUpdate", "Update" })
			foreach (MonoBehaviour b in Scripts())
				if (Runs(b) && started.Contains(b)) Call(b, method);
		foreach (Routine r in routines.ToArray())
			if (r.wake <= step) Resume(r);
		foreach (GameObject go in scene.ToArray())
			if (go.active && go.GetComponent<Rigidbody>() is Rigidbody rb && !rb.isKinematic) rb.position = rb.position + rb.velocity * Time.deltaTime;
		Collide();
		foreach (var d in later.ToArray())
			if (d.step <= step)
			{
				later.Remove(d);
				Object.Destroy(d.obj);
			}
		step++;
	}

	internal static void Add(GameObject go)
	{
		scene.Add(go);
		foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) Call(b, "Awake");
	}

	internal static void Later(Object obj, float seconds)
	{
		later.Add((obj, step + (int)Math.Ceiling(seconds / Time.deltaTime - 0.001)));
	}

	internal static object Call(Component c, string method, params object[] args)
	{
		MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		return c && m != null && m.GetParameters().Length == args.Length ? m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null) : null;
	}

	//Runs a coroutine to its next yield: null waits a step, WaitForSeconds that much game time
	internal static void Resume(Routine r)
	{
		routines.Remove(r);
		if (!r.owner || !r.body.MoveNext()) return;
		r.wake = step + (r.body.Current is WaitForSeconds w ? Math.Max(1, (int)Math.Ceiling(w.seconds / Time.deltaTime - 0.001)) : 1);
		routines.Add(r);
	}

	internal static IEnumerable<Collider> Colliders()
	{
		return scene.Where(g => g.active).SelectMany(g => g.components.OfType<Collider>());
	}

	private static MonoBehaviour[] Scripts()
	{
		return scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
	}

	private static bool Runs(MonoBehaviour b)
	{
		return b && b.enabled && b.gameObject.active;
	}

	//Two colliders, one with a rigidbody, that first touch get OnCollisionEnter on both sides
	private static void Collide()
	{
		Collider[] all = Colliders().ToArray();
		var now = new HashSet<(Collider, Collider)>();
		for (int i = 0; i < all.Length; i++)
			for (int j = i + 1; j < all.Length; j++)
			{
				Collider a = all[i], b = all[j];
				if ((!a.rigidbody && !b.rigidbody) || Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius) continue;
				now.Add((a, b));
				if (touching.Contains((a, b)) || ignored.Contains((a, b))) continue;
				var point = new[] { new ContactPoint { point = Vector3.Lerp(a.transform.position, b.transform.position, a.radius / (a.radius + b.radius)) } };
				foreach (var (self, other) in new[] { (a, b), (b, a) })
					foreach (MonoBehaviour s in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
						if (a && b) Call(s, "OnCollisionEnter", new Collision { gameObject = other.gameObject, contacts = point });
			}
		touching = now;
	}
}
