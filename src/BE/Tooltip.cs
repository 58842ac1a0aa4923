using UnityEngine;

public class Tooltip : MonoBehaviour
{
	public void Show()
	{
		throw new System.NotImplementedException("issue 4");
	}
}
