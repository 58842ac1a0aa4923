using UnityEngine;

// Named values set in the inspector; an array value is a comma-separated list.
public class Properties : MonoBehaviour
{
	[System.Serializable]
	public class Property
	{
		public string name;
		public string value;
	}

	public Property[] properties;

	private string getPropertyValue(string name)
	{
		return System.Array.Find(properties, x => x.name == name).value;
	}

	public string[] getArrayPropertyValue(string name)
	{
		return getPropertyValue(name).Split(',');
	}

	public int getPropertyValueAsInt(string name)
	{
		return int.Parse(getPropertyValue(name));
	}
}
