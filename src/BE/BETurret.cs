using UnityEngine;

namespace BE
{
	// A tower: keeps a target in its range that its weapon can attack (the one nearest the end of its
	// path, held while it stays in range), turns its head to it and lets the weapon fire at it.
	public class BETurret : MonoBehaviour
	{
		public int Type;
		public int Level;
		public bool PreviewMode;
		public float AttackRange;
		public BEWeapon Weapon;
		public bool IsPrebuilded;
		public Transform Head;
		public float rotateSpeed = 8;
		public GameObject goRange;

		GameObject goTarget;
		bool GeneralActive = true;

		void Update()
		{
			if (PreviewMode)
				return;
			goTarget = GeneralActive ? SelectTarget() : null;
			Weapon.goTarget = goTarget;
			if (goTarget == null)
			{
				if (Weapon.firing)
					Weapon.StopFire();
				return;
			}
			Vector3 dir = goTarget.transform.position - Head.position;
			dir.y = 0;
			if (dir.sqrMagnitude > 0.0001f)
				Head.rotation = Quaternion.Slerp(Head.rotation, Quaternion.LookRotation(dir), rotateSpeed * Time.deltaTime);
			Weapon.setTargetPoint(goTarget.transform.position);
			if (!Weapon.firing)
				Weapon.StartFire(false);
		}

		GameObject SelectTarget()
		{
			GameObject best = null;
			float bestFar = float.MaxValue;
			foreach (Collider c in Physics.OverlapSphere(transform.position, GetStat(WeaponBuff.Stat.range)))
			{
				GameObject go = c.gameObject;
				if (go.tag != Weapon.EnemyTag || !Weapon.MovTypeMatch(go) || go.GetComponent<BEHealth>().dead)
					continue;
				if (go == goTarget)
					return go;
				float far = go.GetComponent<BEPathFollower>().GetFarFromEnd();
				if (far < bestFar)
				{
					bestFar = far;
					best = go;
				}
			}
			return best;
		}

		// Base values (range here, damage and cool-down seconds on the weapon) raised by the
		// percentages of the upgrades the player has learned for this tower.
		public float GetStat(WeaponBuff.Stat stat)
		{
			float bonus = 0;
			TDDatabase.instance.ForTower((TowerID)Type, tower => bonus = tower.GetSumUpgradeValue(stat));
			if (stat == WeaponBuff.Stat.damage)
				return Weapon.damage * (1 + bonus);
			if (stat == WeaponBuff.Stat.range)
				return AttackRange * (1 + bonus);
			if (stat == WeaponBuff.Stat.rateOfFire)
				return Weapon.rateOfFire / (1 + bonus);
			return 0;
		}

		public void SetRangeShow(bool enable)
		{
			goRange.SetActive(enable);
			ResetAltRange();
		}

		// The range disc is one unit across, scaled to the range's diameter.
		public void SetAltRange(float range)
		{
			goRange.transform.localScale = new Vector3(range * 2, 1, range * 2);
		}

		public void ResetAltRange()
		{
			SetAltRange(GetStat(WeaponBuff.Stat.range));
		}

		public GameObject getGoTarget()
		{
			return goTarget;
		}

		// Both tell whether the turret's general is alive: the turret only fights while it is.
		public void setGeneralDead(bool value)
		{
			GeneralActive = value;
		}

		public void setGeneralActive(bool value)
		{
			GeneralActive = value;
		}

		public void UnitDestroyed(BEUnit unit)
		{
			unit.ownerTurret = null;
		}
	}
}
