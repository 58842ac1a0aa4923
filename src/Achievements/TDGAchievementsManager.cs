/*
 * Game-specific manager that saves progress as JSON in PlayerPrefs, pays currency rewards into
 * PlayerInfo.Credits, and enables an inspector-set button only while an unclaimed reward exists.
 * Save writes the JSON before base.Save clears the dirty flags, and rewards are added before
 * base.AddRewardToPlayer saves.
 */
using UnityEngine;
using System.Collections.Generic;
using Achievements;
using Newtonsoft.Json;

namespace Achievements
{
    public class TDGAchievementsManager : AchievementsManager
    {
        public UIAnimationScale button;

        public override void Save()
        {
            //Json
            List<SimpledAchievementBase> allSaveable = GetAchievementsInDictonary();

            string a = JsonUtility.ToJson(GetAchievementsInDictonary().ToArray());

            // Stores the list serialized with Newtonsoft.Json under SAVESTRING, the key that Load
            // checks and LoadList reads.
            PlayerPrefs.SetString(SAVESTRING, JsonConvert.SerializeObject(GetAchievementsInDictonary()));

            base.Save();
        }

        //метод загрузки лист ачивок из стринга
        protected override List<SimpledAchievementBase> LoadList()
        {
            // Parses the same JSON list that Save wrote.
            return   JsonConvert.DeserializeObject<List<SimpledAchievementBase>>(PlayerPrefs.GetString(SAVESTRING));
        }

        public override void AddRewardToPlayer(AchievementBase ach)
        {
            foreach (var rew in ach.template.rewards)
            {
                // Only positive currency amounts are added; other reward fields are not read here.
                if (rew._currencyReward > 0)
                {
                    PlayerInfo.Instance.Credits += rew._currencyReward;
                }
            }

            base.AddRewardToPlayer(ach);
        }

        /// <summary>
        /// Each frame, enables the button if any achievement is full and unclaimed, and disables it
        /// otherwise.
        /// </summary>
        private void Update()
        {
            if (button != null)
            {

                foreach (KeyValuePair<int, AchievementBase> entry in Achievements)
                {
                    if (entry.Value.CanTakeReward())
                    {
                        if (!button.enabled)
                        {
                            button.enabled = true;
                        }

                        // The first claimable achievement is enough, so the scan stops and the
                        // button stays enabled.
                        return;
                    }
                }

                if (button.enabled)
                {
                    button.enabled = false;
                }

            }
        }
    }
}
