using System;

namespace Achievements
{
    //saved state of one achievement (written to json)
    [Serializable]
    public class SimpledAchievementBase
    {
        public int id;
        public int counter;
        public bool rewardTaked;
        public int completeTimes;
    }
}
