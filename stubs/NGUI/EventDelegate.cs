// Stand-in for NGUI's EventDelegate: a callback, or a method called by name on a target script
// (public or private, parameterless). Serializable so that a copied prefab points its delegates at
// the copy's scripts.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;

	// Kept as an Action (a System type) so that a prefab copy shares it instead of copying its
	// insides.
	Action mCallback;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public EventDelegate(Callback call)
	{
		if (call != null) mCallback = new Action(call);
	}

	public void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		MethodInfo method = null;
		for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
			method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		if (method == null)
		{
			Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
			return;
		}
		try
		{
			method.Invoke(target, null);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	/// <summary>Runs every delegate of the list as it stood when the call began.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}
}
