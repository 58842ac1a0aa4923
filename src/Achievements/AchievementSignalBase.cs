/*
 * Base of signals that test themselves against a list of parameters.
 */
using System.Collections.Generic;

namespace Achievements
{
    public abstract class AchievementSignalBase
    {
        public abstract bool CheckConditions(List<AchievementSingalParameters> parameters);
    }
}
