/*
 * On iPhone and macOS players, hides the promo-code and subscribe buttons until a fixed date set
 * in code; on any other platform both buttons keep their scene state.
 */
using UnityEngine;

public class iOSMainMenuButtonsLogic : MonoBehaviour
{
    public GameObject PromoCodesButton;
    public GameObject SubscribeButton;

    public void Start()
    {
        bool isIOS = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer;

        Debug.Log("IOS is " + isIOS);
        if(!isIOS)
            return;

        System.DateTime dateWhenEnabled = new System.DateTime(2017, 9, 30);

        Debug.Log("dateWhenEnabled is " + dateWhenEnabled);
        Debug.Log("DateTime.Today is " + System.DateTime.Today);
        Debug.Log("dateWhenEnabled.CompareTo(DateTime.Today) is "+dateWhenEnabled.CompareTo(System.DateTime.Today));

        // CompareTo is positive only while the fixed date is still after today, so from that date
        // on the buttons are left as the scene set them.
        if (dateWhenEnabled.CompareTo(System.DateTime.Today) > 0)
        {
            Debug.Log("buttons hided");
            PromoCodesButton.SetActive(false);
            SubscribeButton.SetActive(false);
        }
    }
}
