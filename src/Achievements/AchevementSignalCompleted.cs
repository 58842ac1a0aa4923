using System.Collections.Generic;
using Achievements;

// Sent when an achievement completes. It goes by the signal name "AchievementCompleted", so it does not
// reach the templates of the nameless signals (kill).
public class AchevementSignalCompleted : AchevementSignalCustom
{
    private AchievementBase achievement;

    public AchevementSignalCompleted(AchievementBase achievement) : base("AchievementCompleted")
    {
        this.achievement = achievement;
    }

    //an "id" parameter names the completed achievement: "=" requires that id, any other op another one
    public override bool CheckConditions(List<AchievementSingalParameters> parameters)
    {
        foreach (var param in parameters)
        {
            if (param.name.ToLower() == "id")
            {
                if ((param.value == achievement.id.ToString()) != (param.op == "="))
                    return false;
            }
        }

        return true;
    }
}
