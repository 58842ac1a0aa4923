/*
 * An achievement's reward, a currency amount, serializable with the object holding it.
 */
using System;

namespace Achievements
{
    [Serializable]
    public class AchievementReward
    {
        public int _currencyReward;
    }
}
