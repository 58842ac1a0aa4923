/*
 * Enums shared by enemies, towers and menus; a tower's int Type is cast to TowerID to look up its
 * learned upgrades.
 */
namespace BE
{
	/// <summary>
	/// Submarine enemies get an underwater mark on their health bar and wave indicator.
	/// </summary>
	public enum MovType
	{
		Ground = 0,
		Air = 1,
		Both = 2,
		Submarine = 3,
	}

	public enum TargetOrder
	{
		Farest = 0,
		Weakest = 1,
		Strongest = 2,
	}

	public enum DamageType
	{
		Normal = 0,
		Explosion = 1,
		Laser = 2,
	}

	public enum BulletType
	{
		Rocket = 0,
		Mine = 1,
		Torpedo = 2,
		HomingTorpedo = 3,
		Laser = 4,
	}

	public enum TowerUpgradeType
	{
		None = 0,
		Type1 = 1,
		Type2 = 2,
		Overdrive = 3,
		Type1_Up1 = 4,
		Type2_Up1 = 5,
		Overdrive_Up1 = 6,
		Type1_Up2 = 7,
		Type2_Up2 = 8,
		Overdrive_Up2 = 9,
	}

	public enum TowerID
	{
		Rocket = 0,
		Mine = 1,
		Torpedo = 2,
		HomingTorpedo = 3,
		Laser = 4,
	}

	public enum CircleMenuType
	{
		Create = 0,
		Upgrade = 1,
	}

	public enum BETweenMethod
	{
		easeOut = 0,
		easeInBack = 1,
		easeOutBack = 2,
	}

	public class WeaponBuff
	{
		/// <summary>
		/// Selects the value BETurret.GetStat computes; none yields 0.
		/// </summary>
		public enum Stat
		{
			none = 0,
			damage = 1,
			range = 2,
			rateOfFire = 3,
		}
	}
}
