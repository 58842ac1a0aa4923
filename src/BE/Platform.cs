using UnityEngine;

public class Platform : MonoBehaviour
{
	public enum BuildRestrictions
	{
		None = 0,
		Blocked = 1,
	}

	public bool IsActive;
	public bool IsPrebuilded;

	public int GetBuildPrice()
	{
		throw new System.NotImplementedException("issue 4");
	}

	public int GetOneDamPrice()
	{
		throw new System.NotImplementedException("issue 4");
	}

	public void FinishBuilding(bool b)
	{
		throw new System.NotImplementedException("issue 4");
	}

	public Platform.BuildRestrictions CanFinishBuild()
	{
		throw new System.NotImplementedException("issue 4");
	}

	public void Destroy()
	{
		throw new System.NotImplementedException("issue 4");
	}
}
