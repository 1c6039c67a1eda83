// Stand-in for the Unity engine's physics, rendering, sound and timing types: only the members the
// game's scripts call. Bodies have a mass of 1 and no gravity; colliders are spheres. Nothing is
// drawn or heard: renderers, lights, animations and sounds only hold their state.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force; }
		public void Sleep() { velocity = Vector3.zero; }
	}

	public class Collider : Component
	{
		public float radius = 0.5f;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public struct LayerMask
	{
		public int value;
	}

	public static class Physics
	{
		public static void IgnoreCollision(Collider a, Collider b)
		{
			Loop.ignored.Add((a, b));
			Loop.ignored.Add((b, a));
		}

		//Colliders that overlap the sphere, on a layer in the mask
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Loop.Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0
				&& Vector3.Distance(c.transform.position, position) <= radius + c.radius).ToArray();
		}
	}

	public class Renderer : Component
	{
		public Material material;
		public bool enabled = true;
	}

	public class Material : Object { }
	public class Texture2D : Object { }
	public class AudioClip : Object { }

	public class Light : Behaviour { }

	public class Animation : Behaviour
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	//Particles are emitted at emissionRate a second while emit is on, and each lives energy seconds
	public class ParticleEmitter : Component
	{
		private const float emissionRate = 10, energy = 1;
		private float from, to;

		public bool emit
		{
			get { return to == float.MaxValue; }
			set { if (value != emit) { if (value) { from = Time.time; to = float.MaxValue; } else to = Time.time; } }
		}

		public int particleCount
		{
			get { return (int)Math.Ceiling(emissionRate * Math.Max(0, Math.Min(to, Time.time) - Math.Max(from, Time.time - energy))); }
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get { return Loop.step * deltaTime; } }
	}

	public static class Random
	{
		private static System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}
}
