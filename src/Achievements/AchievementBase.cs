using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Achievements
{
    /// <summary>
    /// Runtime progress of one achievement; counter, claim flag and completion count are the saved
    /// state, and the template is reattached on load.
    /// </summary>
    public class AchievementBase
    {
        public int id;
        [NonSerialized]
        public AchievementTemplate template;
        [NonSerialized]
        private bool needToSave = false;

        private ObscuredInt counter = 0;
        private ObscuredBool rewardTaked = false;
        private ObscuredInt completeTimes = 0;

        //ctor
        public AchievementBase(AchievementTemplate achievementTemplate)
        {
            template = achievementTemplate;
            id = template.id;
        }
        //ctor
        public AchievementBase(SimpledAchievementBase save, AchievementTemplate achievementTemplate)
        {
            template = achievementTemplate;
            id = template.id;
            counter = save.counter;
            rewardTaked = save.rewardTaked;
            completeTimes = save.completeTimes;
        }

        public AchievementBase()
        {

        }

        //rising current counter+
        public bool RiseCounter(int add = 1)
        {
            // A full counter ignores further events, so completion fires only once until the
            // counter is reset.
            if (counter >= template.maxCounter)
                return false;
            counter += add;
            Debug.LogWarning("<color=green>Achevement " + template.name + " ++</color>");
            needToSave = true;
            // Overshoot is clamped: with maxCounter 10, counter 9 and add 3, the sum 12 is stored
            // as 10.
            if (counter >= template.maxCounter)
            {
                counter = template.maxCounter;
                completeTimes++;
                OnCompleted();
                return true;
            }

            return false;
        }
        //reset current achievement
        public void Clear()
        {
            // Only marks for saving when something changed; completeTimes is kept across a clear.
            if (counter != 0)
            {
                counter = 0;
                needToSave = true;
            }
            if (rewardTaked)
            {
                rewardTaked = false;
                needToSave = true;
            }
        }
        //check, is achevement changed and need to save
        public bool IsNeedToSave()
        {
            return needToSave;
        }
        //reset change flag
        public void Saved()
        {
            needToSave = false;
        }
        //callback of event when achievement become complete
        private void OnCompleted()
        {
            if (template.autoClaim)
                AddRewardToPlayer();
            //notify completed
            AchievementsManager.Instance.CallSignal(new AchevementSignalCompleted(this));
        }
        //giving reward to player
        private void AddRewardToPlayer()
        {
            // Reusable achievements restart from zero and unclaimed when claimed, so they can
            // complete again, raise completeTimes and be claimed again.
            if (template.reusable)
            {
                counter = 0;
            }

            rewardTaked = !template.reusable;
            needToSave = true;
            AchievementsManager.Instance.AddRewardToPlayer(this);
            AchievementsManager.Instance.Save();
            Debug.LogWarning("<color=green>Reward claimed (" + template.name + ")</color>");
        }
        //check, is achevement complete
        public bool IsCompleted()
        {
            // Completed means full and claimed; a reusable one reads as incomplete after claiming
            // because its counter is back at zero and its claim flag is cleared.
            return counter >= template.maxCounter && rewardTaked;
        }

        //check, is available to give reward
        public bool CanTakeReward()
        {
            // The claim flag stops the same completion from being paid twice.
            return counter >= template.maxCounter && !rewardTaked;
        }
        //give reward
        public void GiveReward()
        {
            AddRewardToPlayer();
        }
        //getter for current counter value
        public int GetCounter()
        {
            return counter;
        }
        //for debuging - return string with information about current achevement
        public string GetStatus()
        {
            return template.name + ": " + counter + "/" + template.maxCounter + " (" + completeTimes + ") | " + template.GetNameText() + " | " + template.GetDescriptionText();
        }
        //returns very short string with current mission progress
        public string GetShortStatus()
        {
            return counter + "/" + template.maxCounter;
        }
        //returns saveable data of achievement (need for saving to json)
        public SimpledAchievementBase GetSimpledVersion()
        {
            return new SimpledAchievementBase()
            {
                id = id,
                completeTimes = completeTimes,
                counter = counter,
                rewardTaked = rewardTaked,
            };
        }
    }
}
