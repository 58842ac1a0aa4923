/*
 * One condition a signal checks, such as name id, op =, value 3.
 */
using System;

namespace Achievements
{
    [Serializable]
    public class AchievementSingalParameters
    {
        public string name;
        public string op;
        public string value;
    }
}
