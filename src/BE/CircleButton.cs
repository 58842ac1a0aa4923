using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BE
{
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

		public CircleButton(GameObject go, int buyPrice, int sellPrice, Sprite symbol, UnityAction call, UICirclePopup.ButtonType type, int angle)
		{
			throw new System.NotImplementedException("issue 4");
		}

		public void AddPlatformPrice(int price)
		{
			throw new System.NotImplementedException("issue 4");
		}

		public void Update()
		{
			throw new System.NotImplementedException("issue 4");
		}

		public void State(bool selected)
		{
			throw new System.NotImplementedException("issue 4");
		}
	}
}
