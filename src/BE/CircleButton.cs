using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BE
{
	// One button of the radial menu, on a pooled copy of the menu's button prefab: its "Icon", its
	// "Price" text and its "Selected" highlight. Disabled buttons look dark, locked ones grey, and
	// the icon and price grey out while the gold is short of the price.
	public class CircleButton
	{
		public GameObject go;
		public int id;
		public UICirclePopup.ButtonType type;
		public TowerDef towerDef;
		public bool Disabled;
		public bool Locked;
		public int BuyPrice;
		public UnityAction call;
		public Text text;

		int price;
		int sellPrice;
		Image icon;

		public CircleButton(GameObject go, int buyPrice, int sellPrice, Sprite symbol, UnityAction call, UICirclePopup.ButtonType type, int angle)
		{
			this.go = go;
			BuyPrice = price = buyPrice;
			this.sellPrice = sellPrice;
			this.call = call;
			this.type = type;
			// Named by kind and angle, e.g. "towerBuild72", and put first, before the pooled buttons
			// of earlier menus that may carry the same name.
			go.name = type.ToString() + angle;
			go.transform.SetAsFirstSibling();
			icon = go.transform.Find("Icon").GetComponent<Image>();
			icon.overrideSprite = symbol;
			icon.gameObject.SetActive(symbol != null);
			text = go.transform.Find("Price").GetComponent<Text>();
			// The button is turned to its angle on the ring; its icon and price stay upright.
			icon.transform.rotation = Quaternion.identity;
			text.transform.rotation = Quaternion.identity;
			State(false);
			ShowPrice();
		}

		// Building on a platform also pays what the platform still costs.
		public void AddPlatformPrice(int platformPrice)
		{
			if (type == UICirclePopup.ButtonType.towerBuild || type == UICirclePopup.ButtonType.platformBuild || type == UICirclePopup.ButtonType.damBuild)
			{
				BuyPrice = price + platformPrice;
				ShowPrice();
			}
		}

		public void Update()
		{
			bool poor = BuyPrice > SceneGame.Gold.Target();
			go.GetComponent<Image>().color = Disabled ? Color.black : Color.white;
			icon.color = Locked || poor ? Color.gray : Color.white;
			text.color = poor ? Color.red : Color.white;
		}

		public void State(bool selected)
		{
			go.transform.Find("Selected").gameObject.SetActive(selected);
		}

		void ShowPrice()
		{
			text.text = BuyPrice > 0 ? BuyPrice.ToString() : sellPrice > 0 ? "+" + sellPrice : "";
		}
	}
}
