/*
 * Achievement signal that carries one name and accepts a template only if every parameter called
 * "name", in any letter case, fits that name.
 */
using System.Collections.Generic;
using Achievements;

public class AchevementSignalCustom : AchievementSignalBase
{
    private string name;

    public AchevementSignalCustom(string param_name)
    {
        name = param_name;
    }
    public string GetName()
    {
        return name;
    }

    public override bool CheckConditions(List<AchievementSingalParameters> parameters)
    {
        foreach (var param in parameters)
        {
            if (param.name.ToLower() == "name")
            {
                // Rejects when equality disagrees with the operator: op "=" needs the value to
                // equal the name, and any other op needs it to differ. For example, op "!=" with
                // value "Boss" fails for name "boss"; other parameters are ignored.
                if ((param.value.ToString().ToLower() == name.ToLower()) != (param.op == "="))
                    return false;
            }
        }

        return true;
    }
}
