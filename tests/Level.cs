using System.Linq;
using UnityEngine;
using Xunit;

//A new, started level built as the example builds it
static class Level
{
	public static GameLogic New()
	{
		Loop.Reset();
		GameLogic.emissileList.Clear();
		GameManager.opt_visualfx = GameManager.opt_sfx = true;
		GameManager.wanttoquit = false;
		GameManager.gameDifficulty = 1;
		GameManager.fps_threshold = 20;
		GameLogic gl = Program.Level();
		gl.gameStarted = true;
		return gl;
	}

	public static SpriteManager Sprites(Sprite sprite)
	{
		var sm = GameObject.Find("_GameLogic").GetComponent<LinkedSpriteManager>();
		sm.sprites.Add(sprite);
		return sm;
	}

	public static T[] All<T>() where T : Component
	{
		return Loop.scene.Select(g => g.GetComponent<T>()).Where(c => c).ToArray();
	}

	public static int Count(string name)
	{
		return Loop.scene.Count(g => g.name == name);
	}

	//A destroyed copy, for a list entry that must be dropped
	public static T Dead<T>(T prefab) where T : Component
	{
		var copy = (T)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		Object.Destroy(copy.gameObject);
		return copy;
	}

	public static float Speed(Rigidbody rb)
	{
		return Vector3.Distance(rb.velocity, Vector3.zero);
	}

	//A missile with the target b turns toward it held at y 0.8; with b gone it takes the nearest, a, and
	//turns toward that in the same step; destroyed, it leaves its list
	public static void HomesAndRetargets(dynamic m, Transform a, Transform b)
	{
		m.mySpeed = 8;
		m.myRadius = 10;
		m.myLayerMask = new LayerMask { value = 1 << a.gameObject.layer };
		m.myTarget = b;
		Loop.Step();
		Transform t = m.myT;
		Assert.True(t.forward.x > 0);
		Assert.Equal(0.8f, t.position.y, 3);
		Assert.Equal(8, Speed(m.myRB), 3);
		float x = t.forward.x;
		Object.Destroy(b.gameObject);
		Loop.Step();
		Assert.Same(a, m.myTarget);
		Assert.True(t.forward.x < x);
		Object.Destroy(t.gameObject);
		Loop.Step();
	}
}
