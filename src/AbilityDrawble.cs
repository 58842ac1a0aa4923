/*
 * Shop entry for one ability. Init records the default count in PlayerInfo and fills in the bundle
 * size, price and owned-count texts. Buy spends credits to add a bundle, or opens the donate
 * window when credits fall short. The owned count turns red when it is zero or less.
 */
using UnityEngine;
using UnityEngine.UI;
using BE;

public class AbilityDrawble : MonoBehaviour
{
	[Header("Ability setting")]
	public AbilityEnum ability;
	
	[Header("UI Settings")]
	public Text countFromBuyText;
	public Text priceText;
	public Text currentCountText;
	public int defaultCount = 3;
	public int countFromBuy = 3;
	public int price = 1000;

	public void Init()
	{
		PlayerInfo.Instance.abilityDefaultCount[ability] = defaultCount;
		countFromBuyText.text = "x" + countFromBuy;
		priceText.text = price.ToString();
		currentCountText.text = PlayerInfo.Instance.GetAbilityCount(ability).ToString();
		currentCountText.color = PlayerInfo.Instance.GetAbilityCount(ability) > 0 ? Color.white : Color.red;
	}

    public void Buy()
    {
        // Having exactly the price is enough to buy.
        if (PlayerInfo.Instance.Credits >= price)
        {
            PlayerInfo.Instance.Credits -= price;
            PlayerInfo.Instance.AddAbility(ability,countFromBuy);
			currentCountText.text = PlayerInfo.Instance.GetAbilityCount(ability).ToString();
			currentCountText.color = PlayerInfo.Instance.GetAbilityCount(ability) > 0 ? Color.white : Color.red;
        }
        else
        {
            MenuLogic.Instance.WindowDonateOpen();
        }
    }
}
