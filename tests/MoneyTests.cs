/*
 * Coin tests that build their own scene after Loop.Reset instead of a full level, with objects
 * named _GameLogic, CPU(Clone) and lookat where the coin's update can find them. One test follows
 * the coin until it is destroyed; the other leaves out _GameLogic.
 */
using UnityEngine;
using Xunit;

//The stand-in's scene is one per process
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MoneyTests
{
	[Fact]
	public void CoinGlidesToTheCpuAndIsGoneASecondAfterComingWithin3()
	{
		Loop.Reset();
		new GameObject("_GameLogic").AddComponent<GameLogic>();
		new GameObject("CPU(Clone)").transform.position = new Vector3(10, 0, 0);
		new GameObject("lookat").transform.position = new Vector3(5, 0, 5);
		Money coin = new GameObject("coin").AddComponent<Money>();
		Loop.Step();
		Assert.Equal(2, coin.transform.position.y);
		Assert.True(coin.transform.position.x > 0);
		// 0.707 is the x of the flat direction from the origin toward lookat at (5, 0, 5).
		Assert.Equal(0.707, coin.transform.forward.x, 3);
		float near = -1;
		// The loop stops once the coin is destroyed, capped at 1000 steps, and records the time
		// when the coin first comes within 3 of the CPU.
		for (int i = 0; coin && i < 1000; i++)
		{
			if (near < 0 && Vector3.Distance(coin.transform.position, new Vector3(10, 0, 0)) < 3) near = Time.time;
			Loop.Step();
		}
		Assert.Equal(1, Time.time - near, 1);
	}

	[Fact]
	public void WithoutGameLogicTheCoinStays()
	{
		Loop.Reset();
		Money coin = new GameObject("coin").AddComponent<Money>();
		Loop.Run(1);
		// With no _GameLogic in the scene, a full second of steps must leave the coin at the
		// origin.
		Assert.Equal(Vector3.zero, coin.transform.position);
	}
}
