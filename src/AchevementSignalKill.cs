/*
 * Kill signal whose condition check accepts any parameter list, even an empty one, without reading
 * its entries.
 */
using System.Collections.Generic;
using Achievements;

public class AchevementSignalKill : AchievementSignalBase
{
    public AchevementSignalKill()
    {
    }

    public override bool CheckConditions(List<AchievementSingalParameters> parameters)
    {
        foreach (var param in parameters)
        {
        }

        return true;
    }
}
