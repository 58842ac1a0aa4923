using System.Collections.Generic;
using BE;
using UnityEngine;

// A place to build one tower on. An inactive platform costs BuildPrice before it counts as built; dams
// laid from it (dragged from the menu's dam button) cost DamPrice each and are paid with it.
public class Platform : MonoBehaviour
{
	public enum BuildRestrictions
	{
		None = 0,
		Blocked = 1,
	}

	public bool IsActive;
	public bool IsPrebuilded;
	public int BuildPrice = 30;
	public int DamPrice = 5;
	public float DamLength = 2;
	public GameObject prefDam;
	public BETurret Turret;

	List<GameObject> newDams = new List<GameObject>();

	public int GetBuildPrice()
	{
		return (IsActive ? 0 : BuildPrice) + newDams.Count * DamPrice;
	}

	public int GetOneDamPrice()
	{
		return DamPrice;
	}

	// Dams run from the platform toward point, one every DamLength.
	public int DamCount(Vector3 point)
	{
		point.y = transform.position.y;
		return (int)(Vector3.Distance(transform.position, point) / DamLength);
	}

	public void AddDams(Vector3 point)
	{
		point.y = transform.position.y;
		Vector3 dir = (point - transform.position).normalized;
		for (int i = DamCount(point); i > 0; i--)
		{
			GameObject dam = Instantiate(prefDam, transform);
			dam.transform.position = transform.position + dir * DamLength * i;
			dam.transform.rotation = Quaternion.LookRotation(dir);
			newDams.Add(dam);
		}
	}

	// Paid: the platform and its new dams are built. cancel drops the unpaid dams instead.
	public void FinishBuilding(bool cancel)
	{
		if (cancel)
			foreach (GameObject dam in newDams)
				Destroy(dam);
		else
			IsActive = true;
		newDams.Clear();
	}

	// A new dam can't be laid on an enemy or on another platform.
	public Platform.BuildRestrictions CanFinishBuild()
	{
		foreach (GameObject dam in newDams)
		{
			foreach (Collider c in Physics.OverlapSphere(dam.transform.position, DamLength * 0.5f))
			{
				if (c.gameObject.tag == "Enemy" || (c.gameObject != gameObject && c.GetComponent<Platform>()))
					return BuildRestrictions.Blocked;
			}
		}
		return BuildRestrictions.None;
	}

	public void Destroy()
	{
		Destroy(gameObject);
	}
}
