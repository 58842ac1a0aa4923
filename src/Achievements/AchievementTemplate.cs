/*
 * Achievement definition set up in the inspector on a prefab: which signal and parameters count
 * toward it, how many hits complete it, and what it pays. AchievementsManager loads only enabled
 * ones, keyed by id. signalName is also the localization key for the name, and with "_desc" added,
 * for the description.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

namespace Achievements
{
    public class AchievementTemplate : MonoBehaviour
    {
        public int id;
        public bool isEnabled;
        public AchType type;

        [Header("Conditions")]
        public string signalName;
        public List<AchievementSingalParameters> parameters;
        public ObscuredInt maxCounter;

        [Header("Reward")]
        public List<AchievementReward> rewards;
        public bool resetOnTimer;
        public bool reusable;
        /// <summary>
        /// When true, completing the achievement pays out at once instead of waiting for
        /// ClaimReward.
        /// </summary>
        public bool autoClaim = true;

        //localized description of achievement
        public string GetDescriptionText()
        {
            return ScriptLocalization.Get(signalName + "_desc");
        }

        //localized name of achievement
        public string GetNameText()
        {
            return ScriptLocalization.Get(signalName);
        }

        public enum AchType
        {
            statistic = 0,
            challenge = 1,
            fixedChallenge = 2,
            medal = 3,
        }
    }
}
