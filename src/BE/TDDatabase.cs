using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace BE
{
	// The game's data: missions, towers with their upgrade trees, enemies and ability sets, filled by
	// the scene. Enemies are indexed by their DatabaseID.
	public class TDDatabase
	{
		public static TDDatabase instance;

		public List<SceneType> Scenes = new List<SceneType>();
		public List<TowerType> Towers = new List<TowerType>();
		public List<EnemyDef> Enemies = new List<EnemyDef>();
		public List<AbilitySet> AbilitySets = new List<AbilitySet>();

		public void ForTower(TowerID id, UnityAction<TowerType> callback)
		{
			TowerType tower = Towers.Find(x => x.id == id);
			if (tower != null)
				callback(tower);
		}

		public static SceneType GetScene(int id)
		{
			return instance.Scenes.Find(x => x.id == id);
		}

		// level is the Level of the definition's prefab, which tells the definitions of one tower apart.
		public static TowerDef GetTowerDef(int type, int level)
		{
			return FindTowerDef(type, def => def.prefab.Level == level);
		}

		public static TowerDef GetTowerDef(int type, TowerUpgradeType upgradeType)
		{
			return FindTowerDef(type, def => def.upgradeType == upgradeType);
		}

		public static EnemyDef GetEnemyDef(int id)
		{
			return instance.Enemies[id];
		}

		static TowerDef FindTowerDef(int type, Predicate<TowerDef> match)
		{
			TowerType tower = instance.Towers.Find(x => (int)x.id == type);
			return tower != null ? FindTowerDef(tower.Defs, match) : null;
		}

		static TowerDef FindTowerDef(TowerDef def, Predicate<TowerDef> match)
		{
			if (match(def))
				return def;
			foreach (TowerDef extand in def.Extands)
			{
				TowerDef found = FindTowerDef(extand, match);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
