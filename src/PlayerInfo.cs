using System.Collections.Generic;
using UnityEngine;
using BE;

// The player's profile. Currencies, difficulty, support, booty (banked and of the mission), quality, ability charges and learned
// tower upgrades are kept in PlayerPrefs; the rest lasts for the session.
public class PlayerInfo
{
	public static PlayerInfo Instance = new PlayerInfo();

	public Dictionary<AbilityEnum, int> abilityDefaultCount = new Dictionary<AbilityEnum, int>();

	public int Credits { get { return PlayerPrefs.GetInt("Credits", 0); } set { Set("Credits", value); } }
	public int Hard { get { return PlayerPrefs.GetInt("Hard", 0); } set { Set("Hard", value); } }
	public int Mode { get { return PlayerPrefs.GetInt("Mode", 0); } set { Set("Mode", value); } }
	public int Support { get { return PlayerPrefs.GetInt("Support", 0); } set { Set("Support", value); } }
	public int SupportHintShown { get { return PlayerPrefs.GetInt("SupportHintShown", 0); } set { Set("SupportHintShown", value); } }
	public int BootyCount { get { return PlayerPrefs.GetInt("BootyCount", 0); } set { Set("BootyCount", value); } }
	public int BootyCountInGame { get { return PlayerPrefs.GetInt("BootyCountInGame", 0); } set { Set("BootyCountInGame", value); } }
	public int Quality { get { return PlayerPrefs.GetInt("Quality", 0); } set { Set("Quality", value); } }

	public int SessionFails;
	public bool NewMissionPassed;
	public int NewStarsAdded;
	public bool CreditsDouble;
	public bool IapConsume;
	public int GetAbilitySetSelected;

	// Without a saved count the ability has its registered default count.
	public int GetAbilityCount(AbilityEnum ability)
	{
		int defaultCount;
		abilityDefaultCount.TryGetValue(ability, out defaultCount);
		return PlayerPrefs.GetInt("Ability" + ability, defaultCount);
	}

	public void AddAbility(AbilityEnum ability, int count)
	{
		Set("Ability" + ability, GetAbilityCount(ability) + count);
	}

	public bool HaveTowerUpgradeType(TowerID id, TowerUpgradeType type)
	{
		return PlayerPrefs.GetInt("Tower" + id + type, 0) == 1;
	}

	public bool isUnlockedTower(TowerID id)
	{
		return isCompletedTowerUpgradeMissionRequirement(id, TowerUpgradeType.None);
	}

	// The tower or upgrade opens once its required mission is cleared. No definition or no requirement
	// means open.
	public bool isCompletedTowerUpgradeMissionRequirement(TowerID id, TowerUpgradeType type)
	{
		TowerDef def = TDDatabase.GetTowerDef((int)id, type);
		return def == null || string.IsNullOrEmpty(def.missionUnlockRequirement) || BESetting.SceneClearCount > def.GetRequiredLevelId();
	}

	public void SetTowerUpgradeTypeLearned(TowerID id, TowerUpgradeType type)
	{
		Set("Tower" + id + type, 1);
	}

	static void Set(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
