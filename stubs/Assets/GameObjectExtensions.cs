// Stand-in for OrbCreationExtensions' GameObjectExtensions (asset not available).
using UnityEngine;

namespace OrbCreationExtensions
{
	public static class GameObjectExtensions
	{
		public static GameObject FindFirstChildWithName(this GameObject go, string childName)
		{
			foreach (Transform child in go.transform)
			{
				if (child.name == childName)
					return child.gameObject;
				GameObject found = FindFirstChildWithName(child.gameObject, childName);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
