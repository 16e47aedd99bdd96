// The host's part of Unity, no more: builds the scenes, steps frames at a fixed time step, feeds
// input and prints the game time with each change of the GUI texts, Debug.Log and page lines.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Host
{
	public const float FRAME_TIME = 0.02f;
	public static Action<string> s_Output = Console.WriteLine;
	private static string s_sLanguage = "en";
	private static string s_sLastGui = "";
	private static string s_sLastLevel;

	public static void Start(params string[] args)
	{
		string sScene = "start";
		string sWeb = null;
		int iSeed = 0;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--lang") s_sLanguage = args[++i];
			else if (args[i] == "--web") sWeb = args[++i];
			else if (args[i] == "--seed") iSeed = int.Parse(args[++i]);
			else sScene = args[i];
		}
		Engine.Reset();
		s_sLastGui = "";
		s_sLastLevel = null;
		UnityEngine.Random.InitState(iSeed);
		Engine.Output = sText => s_Output(string.Format("[{0:0.00}] {1}", Time.time, sText));
		Engine.SceneBuilder = Scenes.Build;
		Application.platform = sWeb != null ? RuntimePlatform.WindowsWebPlayer : RuntimePlatform.WindowsPlayer;
		Engine.LoadLevelNow(sScene);
		if (sWeb != null)
			GameObject.Find("Client").SendMessage("InitFromWebPlayer", sWeb);
	}

	public static ELanguage Language
	{
		get { return s_sLanguage == "fr" ? ELanguage.French : ELanguage.English; }
	}

	public static void Wait(float fSeconds)
	{
		for (int i = Mathf.RoundToInt(fSeconds / FRAME_TIME); i > 0; i--)
			Frame();
	}

	public static void Frame()
	{
		string sLevel = Engine.LoadedLevel;
		Engine.Step(FRAME_TIME);
		string sGui = string.Join(" | ", Engine.GuiTexts);
		if (sGui != s_sLastGui)
		{
			s_sLastGui = sGui;
			s_Output(string.Format("[{0:0.00}] gui: {1}", Time.time, sGui));
		}
		// A scene's scripts start in its first frame: the menu's names are there after it.
		if (sLevel != s_sLastLevel)
		{
			s_sLastLevel = sLevel;
			if (s_sLastLevel == "start")
				s_Output(string.Format("[{0:0.00}] menu players: {1}, {2}", Time.time, GameInfo.Instance.PlayerName1, GameInfo.Instance.PlayerName2));
		}
	}

	/// <summary>
	/// Runs one command line; returns false on quit.
	/// </summary>
	public static bool Run(string sLine)
	{
		string[] words = sLine.Trim().Split(' ', 2);
		string sArg = words.Length > 1 ? words[1].Trim() : "";
		string[] args = sArg.Split(' ');
		switch (words[0])
		{
			case "": break;
			case "wait": Wait(float.Parse(sArg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "click": GUI.Click(sArg); Frame(); break;
			case "type": GUI.Type(sArg); break;
			// The value is the last word, so that axis names with a space ("Mouse X") work.
			case "axis": Input.SetAxis(sArg.Substring(0, sArg.LastIndexOf(' ')), float.Parse(args[args.Length - 1], System.Globalization.CultureInfo.InvariantCulture)); break;
			case "press": Input.PressButton(sArg); break;
			case "hold": Input.SetButton(sArg, true); break;
			case "release": Input.SetButton(sArg, false); break;
			case "mouse": Input.SetMouseButton(int.Parse(args[0]), args[1] == "down"); break;
			case "send":
				GameObject go = GameObject.Find(args[0]);
				if (go == null)
					s_Output("no object " + args[0]);
				else if (args.Length < 3)
					go.SendMessage(args[1]);
				else
				{
					int iArg;
					string sValue = string.Join(" ", args, 2, args.Length - 2);
					go.SendMessage(args[1], int.TryParse(sValue, out iArg) ? (object)iArg : sValue);
				}
				break;
			case "quit": Engine.Quit(); return false;
			default: s_Output("unknown command: " + sLine); break;
		}
		return true;
	}
}
