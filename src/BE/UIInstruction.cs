/*
 * Runs an instruction modal as a three-step slideshow: Show opens it at step 0, Next advances one
 * step, and Skip or Got It closes it through Hide. Opening hides the in-game and overlay UI and
 * sets SceneGame.isModalShow. Hide reverses both and also reactivates SceneGame.instance.goUIInfo.
 * The static Show uses the instance stored in Start, so it must not be called before Start has
 * run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BE;

namespace BE {
public class UIInstruction : MonoBehaviour {
    private static UIInstruction instance;
    private int Stage;

    [SerializeField]
    public GameObject[] images;
    [SerializeField]
    public GameObject ButtonSkip;
    [SerializeField]
    public GameObject ButtonNext;
    [SerializeField]
    public GameObject ButtonGotIt;
    [SerializeField]
    public Toggle uiShowAlwaysToggle;
    [SerializeField]
    public GameObject UIInGame;
    [SerializeField]
    public GameObject UIOverlay;

    [SerializeField]
    public Image Dialog;

    [SerializeField]
    public Image abilityHint;

    /// <summary>
    /// The flag is stored inverted in PlayerPrefs. A missing or 0 value means the hint is still
    /// needed, and setting it to false writes 1.
    /// </summary>
    private bool NeedShowHintAbility {
        get { return PlayerPrefs.GetInt("abilityHint", 0) == 0; }
        set { PlayerPrefs.SetInt("abilityHint", value ? 0 : 1); }
    }
    void Start () {
        instance = this;
    }
	
	void SetStage(int stage)
	{
		Stage = stage;
		// Only the image whose index matches the step is active, so images needs at least three
		// entries. A step of 3 or more hides all three images and leaves the buttons as they were.
		for(int i = 0; i <3; i++)
		{
			images[i].SetActive(Stage == i);
		}
		if(Stage == 0)
		{
			ButtonSkip.SetActive(true);
			ButtonNext.SetActive(true);
			ButtonGotIt.SetActive(false);
		}
		else if(Stage == 1)
		{
			ButtonSkip.SetActive(true);
			ButtonNext.SetActive(true);
			ButtonGotIt.SetActive(false);
		}
		else if(Stage == 2)
		{
			ButtonSkip.SetActive(false);
			ButtonNext.SetActive(false);
			ButtonGotIt.SetActive(true);
		}
	}
	
	public void OnButtonSkip()
	{
		BEAudioManager.SoundPlay (6);
		Hide();
	}

    public void OnButtonNext() {
        BEAudioManager.SoundPlay(6);

        SetStage(Stage + 1);
    }

    public void OnButtonGotIt() {
        BEAudioManager.SoundPlay(6);

        Hide();
	}

	public void ShowAlwaysToggled(bool value)
	{
		BEAudioManager.SoundPlay (6);

		// The toggle is saved as 100 when on and 0 when off.
		BESetting.ShowInstruction = value ? 100 : 0;
		BESetting.Save ();
	}

    public void Hide() {
		this.gameObject.SetActive (false);
		SceneGame.isModalShow = false;
        this.UIInGame.SetActive(true);
        this.UIOverlay.SetActive(true);
        SceneGame.instance.goUIInfo.SetActive(true);
    }

    private void ShowAbilityHint() {
        NeedShowHintAbility = false;
        Show();
        Dialog.gameObject.SetActive(false);
        NeedShowHintAbility = false;
        abilityHint.gameObject.SetActive(true);
    }

    private void _Show() {
        this.UIInGame.SetActive(false);
        this.UIOverlay.SetActive(false);
        gameObject.transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);
		SceneGame.isModalShow = true;

		SetStage (0);

        BETween.scale(this.Dialog.gameObject, 0.2f, new Vector3(0.7f,0.7f,0.7f), new Vector3(1f,1f,1f)).method = BETweenMethod.easeOutBack;
    }

    public static void Show() {
        instance._Show();
    }
}

}
