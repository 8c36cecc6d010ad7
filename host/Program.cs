// The start: the engine's part only. Registers the game's views, loads "Intro", runs frames, and
// reads typed commands from standard input until its end (see README for the commands). Log lines
// are printed as they come; "show" prints the visible labels and sprites by object path.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GameSparks.Core;
using TouchScript.Gestures;
using UnityEngine;

static class Program
{
	static int printed;

	static void Main(string[] args)
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		Engine.Reset();
		// "offline": the device starts without a network, so the backend is never reachable.
		GSServer.Available = Array.IndexOf(args, "offline") < 0;
		Debug.Echo = false;
		PlayerPrefs.FilePath = Path.Combine(AppContext.BaseDirectory, "prefs.json");
		Views.Register();
		Engine.LoadScene("Intro");
		Engine.Run(1f);
		PrintLog();
		Show();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
			PrintLog();
			if (Application.QuitRequested) break;
		}
		PlayerPrefs.Save();
	}

	static void Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "click":
				Find(arg).SendMessage("OnClick");
				break;
			case "key":
				Find("KBLetter_" + arg).SendMessage("OnClick");
				break;
			case "swipe":
				float[] p = arg.Length == 0 ? new[] { -200f, 150f, 200f, 150f } : arg.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				UnityEngine.Object.FindObjectOfType<PanGesture>().Pan(new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
				break;
			case "pick":
				string[] pick = arg.Split(new[] { ' ' }, 2);
				Find(pick[0]).GetComponent<UIPopupList>().value = pick[1];
				break;
			case "type":
				TouchScreenKeyboard.Opened.text = arg;
				TouchScreenKeyboard.Opened.done = true;
				break;
			case "wait":
				Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "reply":
				string[] reply = arg.Split(new[] { ' ' }, 2);
				GSServer.SetReply(reply[0], reply[1]);
				break;
			case "push":
				GSServer.Push(arg);
				break;
			case "pause":
				Engine.ApplicationPause(arg != "off");
				break;
			case "show":
				Show();
				return;
			default:
				Console.WriteLine("! unknown command: " + words[0]);
				return;
		}
		Engine.Run(0.1f);
	}

	/// <summary>The active object whose path is the given one or ends with it; a path ending in #N
	/// gives the Nth of those objects, in the order show prints them.</summary>
	static GameObject Find(string path)
	{
		GameObject[] live = UnityEngine.Object.FindObjectsOfType<GameObject>();
		int hash = path.LastIndexOf('#');
		GameObject go;
		if (hash >= 0)
		{
			string end = "/" + path.Substring(0, hash);
			go = live.Where(g => ("/" + Engine.PathOf(g)).EndsWith(end)).ElementAtOrDefault(int.Parse(path.Substring(hash + 1)) - 1);
		}
		else
		{
			go = live.FirstOrDefault(g => Engine.PathOf(g) == path) ?? live.LastOrDefault(g => ("/" + Engine.PathOf(g)).EndsWith("/" + path));
		}
		if (go == null) throw new ArgumentException("no active object " + path);
		return go;
	}

	/// <summary>The log lines since the last print, but the debug panel's values.</summary>
	static void PrintLog()
	{
		for (; printed < Debug.History.Count; printed++)
			if (!Debug.History[printed].StartsWith(DebugPanel.Prefix)) Console.WriteLine(Debug.History[printed]);
	}

	static void Show()
	{
		Console.WriteLine("--- " + Engine.ActiveScene);
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			UILabel label = go.GetComponent<UILabel>();
			UISprite sprite = go.GetComponent<UISprite>();
			UITexture texture = go.GetComponent<UITexture>();
			if (label != null && label.enabled && label.text.Length > 0) Console.WriteLine(Engine.PathOf(go) + ": " + label.text);
			UIInput input = go.GetComponent<UIInput>();
			if (input != null) Console.WriteLine(Engine.PathOf(go) + ": <" + input.value + ">");
			UIPopupList popup = go.GetComponent<UIPopupList>();
			if (popup != null) Console.WriteLine(Engine.PathOf(go) + ": {" + string.Join(" | ", popup.items) + "} " + popup.value);
			if (sprite != null && sprite.enabled && sprite.spriteName.Length > 0) Console.WriteLine(Engine.PathOf(go) + " [" + sprite.spriteName + "]");
			if (texture != null && texture.enabled) Console.WriteLine(Engine.PathOf(go) + " (picture)");
		}
		Console.WriteLine("---");
	}
}
