/*
 * Checks the network interpolators by hand, without a real network. Make builds each component
 * with the companions it needs. Send passes the owner's state to the remote copy through their
 * serialize method, and Wait steps the engine in fixed frames. The tests check the remote copy's
 * 0.1 s lag, the dropped states after a push, the bomb's jump with interpolation off, and the
 * frame rate the level shows.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class NetworkTests
{
	/// <summary>
	/// Every step is 0.02 s, 50 frames a second, which is the rate the frame-rate test expects.
	/// </summary>
	const float FRAME = 0.02f;

	static MonoBehaviour Make(Type type)
	{
		GameObject go = new GameObject(type.Name);
		if (type == typeof(PlayerNetworkInterpolatedTransform))
			go.AddComponent<PlayerState>().enabled = false;
		if (type == typeof(DiseaserNetworkInterpolatedTransform))
		{
			go.AddComponent<AudioSource>();
			go.AddComponent<Animation>();
			go.AddComponent<DiseaserState>();
		}
		return (MonoBehaviour)go.AddComponent(type);
	}

	// The owner's copy writes its state, the remote copy reads it, as the network view would do.
	static void Send(MonoBehaviour owner, MonoBehaviour remote)
	{
		// Looked up by reflection because the method is not public.
		MethodInfo serialize = owner.GetType().GetMethod("OnSerializeNetworkView", BindingFlags.Instance | BindingFlags.NonPublic);
		NetworkMessageInfo info = new NetworkMessageInfo(Network.time);
		BitStream stream = new BitStream(true);
		serialize.Invoke(owner, new object[] { stream, info });
		// The remote copy reads from a new stream built from what the owner wrote, with the same
		// message info.
		serialize.Invoke(remote, new object[] { new BitStream(stream), info });
	}

	static void Wait(float fSeconds)
	{
		// Rounded step count, e.g. 0.5 s / 0.02 = 25 steps.
		for (int i = Mathf.RoundToInt(fSeconds / FRAME); i > 0; i--)
			Engine.Step(FRAME);
	}

	[Theory]
	[InlineData(typeof(PlayerNetworkInterpolatedTransform))]
	[InlineData(typeof(BombNetworkInterpolatedTransform))]
	[InlineData(typeof(DiseaserNetworkInterpolatedTransform))]
	public void RemoteCopyPlaysTheOwnersMovesBackATenthOfASecondLate(Type type)
	{
		Engine.Reset();
		MonoBehaviour owner = Make(type), remote = Make(type);
		// Disabled, so the owner's own update leaves it where the test puts it.
		owner.enabled = false;
		Engine.Step(FRAME);
		DiseaserState diseaser = owner.GetComponent<DiseaserState>();
		if (diseaser)
			diseaser.m_State = EDiseaserState.Fly;
		// The owner runs along x at 10 a second and sends its state every 0.1 s; the remote copy
		// is where the owner was 0.1 s ago, frame by frame, and waits at the last state received.
		for (int i = 1; i <= 30; i++)
		{
			// Every fifth frame, i.e. every 0.1 s.
			if (i % 5 == 0)
			{
				owner.transform.position = new Vector3((float)(10 * Network.time), 0, 0);
				Send(owner, remote);
			}
			Engine.Step(FRAME);
			// After 10 frames (0.2 s) states on both sides of the delayed time exist, so the
			// remote x must match the owner's x of 0.1 s earlier to three places.
			if (i > 10)
				Assert.Equal(10 * (Network.time - 0.1), remote.transform.position.x, 3);
		}
		if (diseaser)
			Assert.Equal(EDiseaserState.Fly, remote.GetComponent<DiseaserState>().m_State);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void APushedPlayerDropsStatesUntilTheOwnerReportsThePushOrASecondPasses()
	{
		Engine.Reset();
		MonoBehaviour owner = Make(typeof(PlayerNetworkInterpolatedTransform)), remote = Make(typeof(PlayerNetworkInterpolatedTransform));
		owner.enabled = false;
		Engine.Step(FRAME);
		owner.GetComponent<PlayerState>().m_State = EPlayerState.Moving;
		owner.transform.rotation = Quaternion.Euler(0, 90, 0);
		owner.transform.position = new Vector3(1, 0, 0);
		Send(owner, remote);
		Wait(0.2f);
		// One state is enough: after 0.2 s the remote copy has its position, rotation and player
		// state.
		Assert.Equal(new Vector3(1, 0, 0), remote.transform.position);
		Assert.True(Quaternion.Angle(owner.transform.rotation, remote.transform.rotation) < 0.01f);
		Assert.Equal(EPlayerState.Moving, remote.GetComponent<PlayerState>().m_State);

		remote.SendMessage("ForcePosition", new Vector3(4, 0, 4));
		Assert.Equal(new Vector3(4, 0, 4), remote.transform.position);
		owner.transform.position = new Vector3(2, 0, 0);
		Send(owner, remote);
		// For 0.5 s the pushed copy ignores the owner's (2, 0, 0).
		Wait(0.5f);
		Assert.Equal(new Vector3(4, 0, 4), remote.transform.position);
		// With 1.1 s gone since the push, the next state is taken again.
		Wait(0.6f);
		Send(owner, remote);
		Wait(0.2f);
		Assert.Equal(new Vector3(2, 0, 0), remote.transform.position);

		remote.SendMessage("ForcePosition", new Vector3(6, 0, 6));
		owner.transform.position = new Vector3(6, 0, 6);
		// The owner reports the pushed position, so the following state at (7, 0, 6) is followed
		// at once.
		Send(owner, remote);
		owner.transform.position = new Vector3(7, 0, 6);
		Send(owner, remote);
		Wait(0.2f);
		Assert.Equal(new Vector3(7, 0, 6), remote.transform.position);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ABombWithoutInterpolationJumpsToTheLastState()
	{
		Engine.Reset();
		MonoBehaviour owner = Make(typeof(BombNetworkInterpolatedTransform)), remote = Make(typeof(BombNetworkInterpolatedTransform));
		owner.enabled = false;
		Wait(0.2f);
		Send(owner, remote);
		owner.transform.position = new Vector3(0, 0, 5);
		Wait(0.1f);
		Send(owner, remote);
		remote.SendMessage("SetUseInterpolation", false);
		Engine.Step(FRAME);
		Assert.Equal(new Vector3(0, 0, 5), remote.transform.position);
		remote.SendMessage("SetUseInterpolation", true);
		Engine.Step(FRAME);
		// 50 × (t − 0.3) is 5 × ((t − 0.1) − 0.2) / 0.1: the point 0.1 s back, placed linearly
		// between a state at z 0 at 0.2 s and one at z 5 at 0.3 s.
		Assert.Equal(50 * (Network.time - 0.3), remote.transform.position.z, 3);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void TheLevelShowsTheFrameRate()
	{
		Play play = new Play("--seed", "3").Run("wait 0.1", "click Play", "wait 0.3");
		// 0.00 before the first measure; after another 0.3 s of 0.02 s frames it reads 50.00.
		Assert.Contains("FPS 0.00", Engine.GuiTexts);
		play.Run("wait 0.3");
		Assert.Contains("FPS 50.00", Engine.GuiTexts);
		play.NoErrors();
	}
}
