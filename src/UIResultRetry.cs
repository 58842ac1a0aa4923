/*
 * Offers a paid continue after a mission ends. Show fills in the wave reached out of the total and
 * scales the dialog in. Retry charges BESetting.PriceRetry from Hard, restores life, resumes the
 * game with an immunity time, sets time back to normal and logs a Retry event. Close hands off to
 * UIResult with the scene's StageClear flag. Awake stores the static instance and hides the
 * dialog, so Show works only after Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using BE;
using I2.Loc;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIResultRetry : MonoBehaviour
{
    private static UIResultRetry instance = null;

    [SerializeField]
    public Text description;
    [SerializeField]
    public Image Dialog;
    [SerializeField]
    public GameObject ButtonBuy;
    [SerializeField]
    public GameObject ButtonClose;
    [SerializeField]
    public Text priceField;
    [SerializeField]
    public AudioClip retrySound;

    public static bool needShow = false;
    public int price = 5;
    public int immuneTimer = 5;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public void OnButtonRetry()
    {
        BEAudioManager.SoundPlay(6);

        // Without enough Hard, the shop opens and this dialog stays up.
        if (PlayerInfo.Instance.Hard < BESetting.PriceRetry)
        {
            UIBattleHard.Instance.OpenShop();
            return;
        }

        PlayerInfo.Instance.Hard -= BESetting.PriceRetry;

        // Life is changed to 1, and the game resumes with immuneTimer, which is 5 by default.
        SceneGame.Life.ChangeTo(1f);
        SceneGame.instance.ResumeGame(immuneTimer);
        TimeMachine.Instance.SetEvent(TimeMachine.EventState.normal);

        SceneType scene = TDDatabase.GetScene(BESetting.ActiveSceneID);
        Dictionary<string, object> paramsDictionary = new Dictionary<string, object>();
        paramsDictionary.Add("Mission", scene.scene);
        paramsDictionary.Add("Difficulty", PlayerInfo.Instance.Mode.ToString());
        paramsDictionary.Add("Wave", BESpawn.instance.GetWaveID());
        paramsDictionary.Add("Version", Application.version);
        AddEvent("Retry", paramsDictionary);

        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(retrySound);
        }

        gameObject.SetActive(false);
    }

    public void OnButtonClose()
    {
        UIResult.Show(SceneGame.instance.StageClear);

        gameObject.SetActive(false);
    }

    public void AddEvent(string eventName, IDictionary<string, object> paramsDictionary = null)
    {
        // Sends the dictionary as given, with no mission or version added, so OnButtonRetry adds
        // them itself.
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, paramsDictionary);
    }

    void _Show()
    {
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.SetActive(true);
        SceneGame.isModalShow = true;

        BETween.scale(this.Dialog.gameObject, 0.2f, new Vector3(0.7f, 0.7f, 0.7f), new Vector3(1f, 1f, 1f)).method = BETweenMethod.easeOutBack;

        // MISSION_RETRY_DESC is formatted with the current wave ID and the total wave count.
        description.text = string.Format(ScriptLocalization.Get("MISSION_RETRY_DESC"), BESpawn.instance.GetWaveID(), BESpawn.instance.Waves.Count);
        priceField.text = price.ToString();
    }

    public static void Show()
    {
        instance._Show();
    }
}
