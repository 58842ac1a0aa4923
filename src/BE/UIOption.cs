/*
 * Drives a pause dialog. Showing it freezes the TimeMachine and scales the dialog in; Continue,
 * the Escape key or a second Show set time back to normal and close it. Each enable refreshes the
 * caption and the music and sound toggles from SoundManager. Menu and Restart use a two-step
 * confirm: they store the pending action in exitRequire and swap their buttons for the confirm
 * panel, OnConfirm carries the action out, and OnDecline clears it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using I2.Loc;
using BE;

namespace BE {
public class UIOption : MonoBehaviour 
{
	private static UIOption instance;

	[SerializeField]
	public Toggle uiMusicToggle;
	[SerializeField]
	public Toggle uiSoundToggle;
    [SerializeField]
    public Image musicOffImage;
    [SerializeField]
    public Image soundOffImage;

	[SerializeField]
	public Image Dialog;

    [SerializeField]
    public Text caption;

    [Space(15)]
    [SerializeField]
    public Transform buttonExit;
    [SerializeField]
    public Transform buttonRestart;
    [SerializeField]
    public Transform confirm;


    private enum ExitRequire
    {
        no,
        restart,
        exit
    }
    private ExitRequire exitRequire;

    private void Awake () 
	{
		instance = this;
		// The dialog starts hidden. The static Show needs Awake to have stored the instance first.
		gameObject.SetActive(false);
	}

	private void Update()
	{
		// Back Button
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnButtonContinue();
		}
	}

    private void OnEnable()
    {
        // The difficulty key is built from the zero-based Mode, so Mode 0 looks up DIFFICULTY1.
        caption.text = TDDatabase.GetScene(BESetting.ActiveSceneID).GetLocalName() + "\n" + ScriptLocalization.Get("DIFFICULTY" + (PlayerInfo.Instance.Mode + 1).ToString());

        uiMusicToggle.isOn = SoundManager.Instance.MusicEnabled;
        musicOffImage.gameObject.SetActive(!SoundManager.Instance.MusicEnabled);

        uiSoundToggle.isOn = SoundManager.Instance.SoundEnabled;
        soundOffImage.gameObject.SetActive(!SoundManager.Instance.SoundEnabled);

        // Every reopen starts with the exit and restart buttons visible and no pending action.
        OnDecline();
    }
    public void MusicToggled(bool value)
	{
		BEAudioManager.SoundPlay (6);

        SoundManager.Instance.MusicEnabled = value;
        musicOffImage.gameObject.SetActive(!SoundManager.Instance.MusicEnabled);
	}

    public void SoundToggled(bool value)
    {
		BEAudioManager.SoundPlay (6);

        SoundManager.Instance.SoundEnabled = value;
        soundOffImage.gameObject.SetActive(!SoundManager.Instance.SoundEnabled);
	}

    public void OnButtonMenu()
    {
        exitRequire = ExitRequire.exit;
        buttonExit.gameObject.SwitchActive(false);
        buttonRestart.gameObject.SwitchActive(false);
        confirm.gameObject.SwitchActive(true);
    }

    public void OnButtonRestart()
    {
        exitRequire = ExitRequire.restart;
        buttonExit.gameObject.SwitchActive(false);
        buttonRestart.gameObject.SwitchActive(false);
        confirm.gameObject.SwitchActive(true);
    }

    public void OnConfirm()
    {
        // With no pending action, as after OnDecline, this does nothing.
        if (exitRequire == ExitRequire.restart)
        {
            BEAudioManager.SoundPlay(6);
            UIResult.instance.OnButtonRetry();
        }
        else if (exitRequire == ExitRequire.exit)
        {
            BEAudioManager.SoundPlay(6);

            UILoading.instance.ShowAndLoadMenu();
        }
    }

    public void OnDecline()
    {
        exitRequire = ExitRequire.no;

        buttonExit.gameObject.SwitchActive(true);
        buttonRestart.gameObject.SwitchActive(true);
        confirm.gameObject.SwitchActive(false);
    }

	public void OnButtonContinue()
	{
		BEAudioManager.SoundPlay (6);

		TimeMachine.Instance.SetEvent (TimeMachine.EventState.normal);
		gameObject.SetActive(false);
		SceneGame.isModalShow = false;
	}

	private void _Show()
	{
		// Calling Show while the dialog is already open closes it instead, so Show acts as a
		// toggle.
		if (gameObject.activeSelf) 
		{
			OnButtonContinue();
			return;
		}

		gameObject.transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);
		SceneGame.isModalShow = true;

		BETween.scale(this.Dialog.gameObject, 0.2f, new Vector3(0.7f,0.7f,0.7f), new Vector3(1f,1f,1f)).method = BETweenMethod.easeOutBack;

		// Time is frozen only after the dialog is active. OnButtonContinue returns it to normal.
		TimeMachine.Instance.SetEvent (TimeMachine.EventState.freeze);
	}

	public static void Show()
	{
		instance._Show();
	}
}

}
