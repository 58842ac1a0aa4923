/*
 * Small helpers for arrays, GameObjects, components, buttons and movement masks, most wrapping one
 * call with a check or reset.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BE;

public static class ExtensionMethods
{
	public static int FindIndex<T>(T[] array, Predicate<T> match)
	{
		return Array.FindIndex(array, match);
	}

	public static void SwitchActive(this GameObject go, bool active)
	{
		// Calls SetActive only when the state would change.
		if (go.activeSelf != active)
			go.SetActive(active);
	}

	public static void ForComponent<T>(this Component self, Action<T> action)
	{
		T component = self.GetComponent<T>();
		if (component != null)
			action(component);
	}

	public static void SetOnClickListener(this Button button, UnityAction action)
	{
		// Removing the earlier listeners first means that repeated setup leaves action as the only
		// handler a click runs.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(action);
	}

	public static bool IsIn(this MovTypeMask mask, MovType type)
	{
		// Bit n of the mask stands for MovType n, so a type value of 2 tests 1 << 2 = 4.
		return ((int)mask & (1 << (int)type)) != 0;
	}
}
