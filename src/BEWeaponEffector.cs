/*
 * Holds the effect type and value that BELaserBullet adds to enemies it hits.
 */
using System;
using UnityEngine;
using BE;

public class BEWeaponEffector : MonoBehaviour
{
	[Serializable]
	public class Effect
	{
		public BEEnemy.UnitEffectType type;
		public float value;
	}

	public Effect effect;
}
