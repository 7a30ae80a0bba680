using System;
using System.Collections.Generic;

/// <summary>
/// Global event hub keyed by handler method name: RegistEvent(UpdateAccInfo) is reached by
/// TriggerEvent("UpdateAccInfo"). A trigger with an argument hands it to one-parameter handlers;
/// no-parameter handlers of the same name are called without it, one-parameter handlers get null
/// from a trigger without one.
/// </summary>
public static class EventListener
{
	public delegate void NoParameterFunc();
	public delegate void OneParameterFunc(object kParam);

	private static Dictionary<string, List<Delegate>> dicEvents = new Dictionary<string, List<Delegate>>();

	public static void RegistEvent(NoParameterFunc kFunc)
	{
		Regist(kFunc);
	}

	public static void RegistEvent(OneParameterFunc kFunc)
	{
		Regist(kFunc);
	}

	public static void RemoveEvent(NoParameterFunc kFunc)
	{
		Remove(kFunc);
	}

	public static void RemoveEvent(OneParameterFunc kFunc)
	{
		Remove(kFunc);
	}

	public static void TriggerEvent(string strEventName)
	{
		TriggerEvent(strEventName, null);
	}

	public static void TriggerEvent(string strEventName, object kParam)
	{
		List<Delegate> ltHandlers = null;
		if (string.IsNullOrEmpty(strEventName) || dicEvents.TryGetValue(strEventName, out ltHandlers) == false)
			return;

		// A copy, as a handler may register or remove handlers while it runs.
		foreach (Delegate kHandler in ltHandlers.ToArray())
		{
			if (kHandler is NoParameterFunc)
				((NoParameterFunc)kHandler)();
			else
				((OneParameterFunc)kHandler)(kParam);
		}
	}

	private static void Regist(Delegate kFunc)
	{
		List<Delegate> ltHandlers = null;
		if (dicEvents.TryGetValue(kFunc.Method.Name, out ltHandlers) == false)
		{
			ltHandlers = new List<Delegate>();
			dicEvents.Add(kFunc.Method.Name, ltHandlers);
		}

		// Delegates of the same method on the same object are equal, so a second registration
		// does not call the handler twice.
		if (ltHandlers.Contains(kFunc) == false)
			ltHandlers.Add(kFunc);
	}

	private static void Remove(Delegate kFunc)
	{
		List<Delegate> ltHandlers = null;
		if (dicEvents.TryGetValue(kFunc.Method.Name, out ltHandlers) == false)
			return;

		ltHandlers.Remove(kFunc);
		if (ltHandlers.Count == 0)
			dicEvents.Remove(kFunc.Method.Name);
	}
}
