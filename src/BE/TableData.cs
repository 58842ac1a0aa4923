/*
 * Serializable records for the game database (scenes, towers, tower upgrades, enemies, units and
 * upgrade slots), plus lookup helpers. TowerType finds an upgrade's cost, value, next step and
 * stat by linear search over its upgrades, builds localization keys from its id, and sums owned
 * upgrade values per stat. TowerDef turns its mission requirement into a scene id for unlock
 * checks.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using I2.Loc;

namespace BE
{
	internal static class TowerUpgradeTypeMethods
	{
		/// <summary>
		/// True only for the three _Up1 values.
		/// </summary>
		public static bool IsFirstUp(this TowerUpgradeType type)
		{
			return (type == TowerUpgradeType.Type1_Up1 || type == TowerUpgradeType.Type2_Up1 || type == TowerUpgradeType.Overdrive_Up1);
		}
		// extension method
		public static bool IsUp(this TowerUpgradeType type)
		{
			return (type != TowerUpgradeType.None && type != TowerUpgradeType.Type1 && type != TowerUpgradeType.Type2 && type != TowerUpgradeType.Overdrive);
		}
	}

	[System.Serializable] public class SceneType
	{
		public int id;
		public string Name;
		public string scene;
		public Sprite Icon;
		public float NormalHPScaler;
		public float HardHPScaler;
		public float InsaneHPScaler;

		/// <summary>
		/// SceneStage locks the mission while the player's total stars are below this value.
		/// </summary>
		public int needStars = 5;

		public string GetLocalName()
		{
			return ScriptLocalization.Get("Missions/" + this.scene);
		}
	}

	[System.Serializable] public class TowerDef
	{
		public BETurret prefab;
		
		public int BuildPrice;
		public int UpgradePrice;
		public int SellPrice;
		
		public Sprite Icon;
		public Sprite DamageUpgradeIcon;
		public Sprite BuildIcon;
		
		public TowerUpgradeType upgradeType;
		public string missionUnlockRequirement;

		/// <summary>
		/// GetRequiredLevelId and ForUpgrade search these variants by upgradeType.
		/// </summary>
		public TowerDef[] Extands;

		/// <summary>
		/// Returns 0 when no requirement is set, so every mission id passes. Otherwise it returns
		/// the id of the named scene, or 99 when no scene has that name.
		/// </summary>
		public int GetRequiredLevelId()
		{
			if (string.IsNullOrEmpty(missionUnlockRequirement))
			{
				return 0;
			}

			var toCheck = TDDatabase.instance.Scenes.Find(x => x.scene == missionUnlockRequirement);
			return toCheck != null ? toCheck.id : 99;
		}
	}

	[System.Serializable] public class TowerUpgrade
	{
		public TowerUpgradeType type;
		public ObscuredInt cost;
		public float value;
		/// <summary>
		/// GetNextUpgrade returns this value as the step after this type.
		/// </summary>
		public TowerUpgradeType next;
		public WeaponBuff.Stat stat = WeaponBuff.Stat.none;
	}

	[System.Serializable] public class TowerType
	{
		public TowerID id;
		public int order;
		public TowerDef Defs;
		public TowerUpgrade[] upgrades;

		public string GetName()
		{
			// For id 3 the key is "Weapon/TOWER_3_NAME".
			return ScriptLocalization.Get("Weapon/TOWER_" + ((int) this.id) + "_NAME");
		}
		public string GetDesc()
		{
			return ScriptLocalization.Get("Weapon/TOWER_" + ((int)this.id) + "_DESC");
		}

		public string GetUpgradeName(TowerUpgradeType upgradeType)
		{
			if (upgradeType == TowerUpgradeType.None)
			{
				return GetName();
			}

			// Enum values below Type1_Up1 use tower-specific keys. Later ones use shared stat keys, and
			// First throws if no upgrade entry of that type exists.
			if (upgradeType < TowerUpgradeType.Type1_Up1)
			{
				return ScriptLocalization.Get("Weapon/TOWER_" + ((int)this.id) + "_" + upgradeType.ToString().ToUpper() + "_NAME");
			}

			return ScriptLocalization.Get("Weapon/UPGRADE_" + upgrades.First(x => x.type == upgradeType).stat.ToString().ToUpper() + "_NAME");
		}
		
		public string GetUpgradeDesc(TowerUpgradeType upgradeType)
		{
			if (upgradeType == TowerUpgradeType.None)
			{
				return GetDesc();
			}

			if (upgradeType < TowerUpgradeType.Type1_Up1)
			{
				return ScriptLocalization.Get("Weapon/TOWER_" + ((int)this.id) + "_" + upgradeType.ToString().ToUpper() + "_DESC");
			}

			return ScriptLocalization.Get("Weapon/UPGRADE_" + upgrades.First(x => x.type == upgradeType).stat.ToString().ToUpper() + "_DESC");
		}

		/// <summary>
		/// The first matching entry wins. An upgrade type that is not listed costs 0.
		/// </summary>
		public int GetUpgradeCost(TowerUpgradeType upgradeType)
		{
			foreach (var up in upgrades)
			{
				if (up.type == upgradeType) return up.cost;
			}

			return 0;
		}
		
		public float GetUpgradeValue(TowerUpgradeType upgradeType)
		{
			foreach (var up in upgrades)
			{
				if (up.type == upgradeType) return up.value;
			}

			return 0;
		}
		
		public TowerUpgradeType GetNextUpgrade(TowerUpgradeType upgradeType)
		{
			foreach (var up in upgrades)
			{
				if (up.type == upgradeType) return up.next;
			}

			return TowerUpgradeType.None;
		}

		/// <summary>
		/// Adds the values of owned upgrades for the given stat and scales the sum by 0.01. Owned
		/// values of 10 and 15 give 0.25.
		/// </summary>
		public float GetSumUpgradeValue(WeaponBuff.Stat stat)
		{
			float val = 0;

			foreach (var up in upgrades)
			{
				if (up.stat == stat)
				{
					if (PlayerInfo.Instance.HaveTowerUpgradeType(id,up.type))
					{
						val += up.value;
					}
				}
			}

			return val * 0.01f;
		}

		/// <summary>
		/// Calls the callback at most once, for the first variant with this upgrade type. If no
		/// variant matches, it does nothing.
		/// </summary>
		public void ForUpgrade(TowerUpgradeType upgradeType, UnityAction<TowerDef> callback)
		{
			foreach (var def in Defs.Extands)
			{
				if (def.upgradeType == upgradeType)
				{
					callback(def);
					return;
				}
			}
		}

		/// <summary>
		/// Returns Stat.none when this tower has no entry for the type.
		/// </summary>
		public WeaponBuff.Stat GetUpgradeStat(TowerUpgradeType upgradeType)
		{
			foreach (var up in upgrades)
			{
				if (up.type == upgradeType)
					return up.stat;
			}

			return WeaponBuff.Stat.none;
		}

	}

	[System.Serializable] public class EnemyDef
	{
		public string Name;
		public string Explain;
		public GameObject prefab;
		public int Reward;
		
		public float[] SceneHPMultiplier;
	}

	[System.Serializable] public class UnitDef
	{
		public string Name;
		public string Explain;
		public GameObject prefab;
	}

	
	[System.Serializable] public class Upgrade
	{
		public int type;
		public int Level;
		public int requiredLevel;
		public int requiredStars;
		public UpgradeSlot[] slots;
	}

	[System.Serializable] public class UpgradeSlot
	{
		public string Name = "Damage Upgrade";
		public string Info = "Damage Upgrade";
		public int price;
		public string value;
	}
}
