// Test helper: runs the host example's commands and keeps what it prints.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
	public readonly List<string> m_listLines = new List<string>();

	public Play(params string[] args)
	{
		Host.s_Output = m_listLines.Add;
		Host.Start(args);
	}

	public Play Run(params string[] commands)
	{
		foreach (string sCommand in commands)
			Host.Run(sCommand);
		return this;
	}

	public static GameObject Player(int iPlayer) { return PlayerManager.Instance.Players[iPlayer].GOPlayer; }

	// The centre of board cell (i, j).
	public static Vector3 Cell(int i, int j) { return new Vector3(-i - 0.5f, 0, j + 0.5f); }

	public string Text { get { return string.Join("\n", m_listLines); } }

	public void NoErrors()
	{
		Assert.True(Engine.ErrorCount == 0, Text);
	}
}
