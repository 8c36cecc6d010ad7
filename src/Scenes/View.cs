using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the scenes and prefabs in code, in the plainest working form of what the engine would
/// load: named objects with the components the scripts look up. Wire fills the public fields a
/// script reads: a prefab by its field name, else an object of that name in the script's tree or
/// in the scene, else a new child of that name holding the field's component.
/// </summary>
public static class View
{
	/// <summary>The prefab builders, by the name of the field that holds the prefab.</summary>
	public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();

	public static GameObject Node(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	public static T Node<T>(string name, Transform parent) where T : Component
	{
		return Node(name, parent).AddComponent<T>();
	}

	public static UILabel Label(string name, Transform parent, string text)
	{
		UILabel label = Node<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>A button whose click calls the target's method of that name.</summary>
	public static UIButton Button(string name, Transform parent, MonoBehaviour target, string method)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<UISprite>().spriteName = name;
		UIButton button = go.AddComponent<UIButton>();
		if (target != null)
		{
			button.onClick.Add(new EventDelegate(target, method));
		}
		return button;
	}

	/// <summary>The root every scene's widgets hang under, with its main camera.</summary>
	public static Transform UIRoot()
	{
		GameObject root = Node("UI Root", null);
		GameObject camera = Node("Camera", root.transform);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		return root.transform;
	}

	/// <summary>A scene object holding one script, wired; the names given start inactive.</summary>
	public static T Script<T>(string name, Transform parent, params string[] inactive) where T : MonoBehaviour
	{
		return Wire(Node<T>(name, parent), inactive);
	}

	public static T Wire<T>(T script, params string[] inactive) where T : MonoBehaviour
	{
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.IsDefined(typeof(HideInInspector), true) || field.GetValue(script) != null)
			{
				continue;
			}
			object value = fieldValue(script, field.Name, field.FieldType, Array.IndexOf(inactive, field.Name) >= 0);
			if (value != null)
			{
				field.SetValue(script, value);
			}
		}
		return script;
	}

	static object fieldValue(MonoBehaviour script, string name, Type type, bool inactive)
	{
		Func<GameObject> prefab;
		if (type == typeof(GameObject) && Prefabs.TryGetValue(name, out prefab))
		{
			return Engine.Asset(prefab);
		}
		if (type == typeof(AudioClip))
		{
			return new AudioClip { name = name };
		}
		if (type == typeof(GoogleAnalyticsV4))
		{
			GoogleAnalyticsV4 analytics = UnityEngine.Object.FindObjectOfType<GoogleAnalyticsV4>();
			return analytics != null ? analytics : Node<GoogleAnalyticsV4>("GAv4", null);
		}
		if (!typeof(Component).IsAssignableFrom(type))
		{
			return null;
		}
		Transform found = script.transform.Find(name);
		if (found == null && Engine.BuildingAsset == 0 && type.Assembly == typeof(View).Assembly)
		{
			GameObject named = GameObject.Find(name);
			found = named != null && named.GetComponent(type) != null ? named.transform : null;
		}
		if (found != null)
		{
			return type == typeof(Transform) ? found : found.GetComponent(type);
		}
		GameObject go = Node(name, script.transform);
		go.SetActive(!inactive);
		if (type == typeof(Transform))
		{
			return go.transform;
		}
		if (type == typeof(UIButton))
		{
			go.AddComponent<UISprite>().spriteName = name;
		}
		Component component = go.AddComponent(type);
		if (component is MonoBehaviour && type.Assembly == typeof(View).Assembly)
		{
			Wire((MonoBehaviour)component);
		}
		return component;
	}
}
