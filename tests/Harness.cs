// Test helpers: play the game as the host does, through the views of src/Scenes/, on a fresh
// engine, stand-in server and PlayerPrefs for each test.
using System;
using System.Collections.Generic;
using System.Reflection;
using GameSparks.Api.Messages;
using System.IO;
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	static Play()
	{
		Views.Register();
		Debug.Echo = false;
	}

	static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "wheel-test-prefs-" + System.Environment.ProcessId + ".json");

	/// <summary>A fresh engine, server and prefs (kept from the last run on a restart), and the
	/// game's static state as a new process has it.</summary>
	public static void Reset(bool restart = false)
	{
		if (restart)
		{
			PlayerPrefs.Save();
		}
		else
		{
			File.Delete(prefsFile);
		}
		Engine.Reset();
		PlayerPrefs.FilePath = prefsFile;
		ClearHandlers();
		Intro.IsGSAvailble = false;
		Intro.UnlimtedCredits = false;
		Intro.AdsRemoved = false;
		MainMenuV2.IsFacebookLogin = false;
		SettingsManager.Instance.loadSettings();
		QuestionManager.Instance.ResetLocalCategories();
		CurrencyManager.Instance.RequestAccountCurrencies();
		Engine.Run(0.1f);
		Debug.History.Clear();
		GSServer.Reset();
	}

	/// <summary>Drops the handlers that earlier tests left on static events and on the singletons,
	/// as a new process has none.</summary>
	static void ClearHandlers()
	{
		foreach (Type type in typeof(GamePlay).Assembly.GetTypes().Concat(typeof(ScriptMessage).Assembly.GetTypes().Where(t => t.Namespace == "GameSparks.Api.Messages")))
		{
			// A generated message class registers for its messages when first used; one not yet used
			// is left alone, so its messages still reach the plain ScriptMessage listener.
			if (type.IsSubclassOf(typeof(ScriptMessage)) && !GSMessage.handlers.ContainsKey("." + type.Name))
			{
				continue;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly)
				{
					field.SetValue(null, null);
				}
				else if (field.FieldType == type && field.GetValue(null) != null)
				{
					object instance = field.GetValue(null);
					foreach (FieldInfo handler in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						if (typeof(Delegate).IsAssignableFrom(handler.FieldType))
						{
							handler.SetValue(instance, null);
						}
					}
				}
			}
		}
	}

	/// <summary>Starts the game as a user does and runs until the main menu is up.</summary>
	public static void Start(bool restart = false)
	{
		Reset(restart);
		Engine.LoadScene("Intro");
		Engine.Run(4f);
	}

	public static void Load(string scene)
	{
		Engine.LoadScene(scene);
		Engine.Run(0.1f);
	}

	public static void Click(string path)
	{
		Find(path).SendMessage("OnClick");
		Engine.Run(0.1f);
	}

	/// <summary>The active object whose path is the given one or ends with it.</summary>
	public static GameObject Find(string path)
	{
		GameObject go = Object.FindObjectsOfType<GameObject>().LastOrDefault(g => ("/" + Engine.PathOf(g)).EndsWith("/" + path));
		Assert.True(go != null, "no active object " + path);
		return go;
	}

	public static bool Shown(string path)
	{
		return Object.FindObjectsOfType<GameObject>().Any(g => ("/" + Engine.PathOf(g)).EndsWith("/" + path));
	}

	public static string Text(string path)
	{
		return Find(path).GetComponent<UILabel>().text;
	}

	public static string Sprite(string path)
	{
		return Find(path).GetComponent<UISprite>().spriteName;
	}

	/// <summary>The keys of the requests the stand-in server got, in order.</summary>
	public static List<string> Sent()
	{
		return GSServer.Requests.Select(r => r.Key).ToList();
	}

	public static GSRequestData Last(string key)
	{
		return GSServer.Requests.Last(r => r.Key == key).Data;
	}
}
