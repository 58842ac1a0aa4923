/*
 * Builds the mission's dialogs and HUD buttons on the canvas, the in-game panel, the sound manager
 * and the result screen, all of which must already be in the scene when this runs. Each dialog
 * component gets its fields set to the UI objects made here, and its buttons and toggles are bound
 * to its own methods. The music source is created before the pause dialog because its toggles take
 * their starting state from the sound manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using BE;

namespace Player
{
	public static partial class Scenes
	{
		// The mission's dialogs: the HUD's pause and help buttons, the pause dialog (UIOption), the
		// tutorial (UIInstruction), the retry offer (UIResultRetry), the in-battle shop (UIBattleHard),
		// the sharing window, the loading screen, the ads' timer and the music; the result screen's
		// offers start from the first mission cleared.
		static partial void MissionDialogs()
		{
			GameObject canvas = GameObject.Find("Canvas");
			GameObject panel = Engine.FindPath("Canvas/PanelInGame").gameObject;
			// The lambda reads SceneGame.instance at click time, not when the button is built.
			Button("ButtonPause", panel, () => SceneGame.instance.OnButtonPause(), "II").transform.position = new Vector3(1240, 680, 0);
			Button("ButtonHelp", panel, UIInstruction.Show, "?").transform.position = new Vector3(1180, 680, 0);

			SoundManager sound = GameObject.Find("SoundManager").GetComponent<SoundManager>();
			sound.music = Obj("Music", sound.gameObject, typeof(AudioSource)).GetComponent<AudioSource>();
			sound.music.clip = new AudioClip { name = "Music" };
			sound.music.loop = true;

			UIOption option = UI("UIOption", canvas).AddComponent<UIOption>();
			GameObject dialog = UI("Dialog", option.gameObject);
			option.Dialog = dialog.AddComponent<Image>();
			option.caption = Label("Caption", dialog);
			// The toggle starts at the sound manager's current music setting and calls
			// MusicToggled on later changes.
			option.uiMusicToggle = DialogToggle("ToggleMusic", dialog, sound.MusicEnabled, option.MusicToggled);
			option.musicOffImage = UI("Off", option.uiMusicToggle.gameObject).AddComponent<Image>();
			option.uiSoundToggle = DialogToggle("ToggleSound", dialog, sound.SoundEnabled, option.SoundToggled);
			option.soundOffImage = UI("Off", option.uiSoundToggle.gameObject).AddComponent<Image>();
			option.buttonExit = Button("ButtonExit", dialog, option.OnButtonMenu, "EXIT").transform;
			option.buttonRestart = Button("ButtonRestart", dialog, option.OnButtonRestart, "RESTART").transform;
			option.confirm = UI("Confirm", dialog).transform;
			Label("Text", option.confirm.gameObject, "Are you sure?");
			Button("ButtonYes", option.confirm.gameObject, option.OnConfirm, "YES");
			Button("ButtonNo", option.confirm.gameObject, option.OnDecline, "NO");
			Button("ButtonContinue", dialog, option.OnButtonContinue, "CONTINUE");

			// Laid out out of view, as in the editor: its Start registers it, Show brings it in.
			UIInstruction tutorial = UI("UIInstruction", canvas).AddComponent<UIInstruction>();
			tutorial.transform.localPosition = new Vector3(0, 2000, 0);
			tutorial.UIInGame = panel;
			tutorial.UIOverlay = GameObject.Find("PanelOverlay");
			GameObject pages = UI("Dialog", tutorial.gameObject);
			tutorial.Dialog = pages.AddComponent<Image>();
			string[] texts = { "Tap a platform beside a path to build a tower there; tap a tower to upgrade or sell it.",
				"Tap a wave's indicator to see what comes, tap it again to call the wave early for bonus gold.",
				"Use the abilities of the bar, and keep the enemies from reaching the end of their paths." };
			tutorial.images = new GameObject[texts.Length];
			for (int i = 0; i < texts.Length; i++)
			{
				tutorial.images[i] = Label("Page" + (i + 1), pages, texts[i]).gameObject;
				// Only the first page is visible at the start; the others stay hidden until the
				// dialog shows them.
				tutorial.images[i].SetActive(i == 0);
			}
			tutorial.ButtonSkip = Button("ButtonSkip", pages, tutorial.OnButtonSkip, "SKIP").gameObject;
			tutorial.ButtonNext = Button("ButtonNext", pages, tutorial.OnButtonNext, "NEXT").gameObject;
			tutorial.ButtonGotIt = Button("ButtonGotIt", pages, tutorial.OnButtonGotIt, "GOT IT").gameObject;
			// Got It starts hidden, while Skip and Next start visible.
			tutorial.ButtonGotIt.SetActive(false);
			// The toggle is on whenever the ShowInstruction setting is above zero.
			tutorial.uiShowAlwaysToggle = DialogToggle("ToggleShowAlways", pages, BESetting.ShowInstruction > 0, tutorial.ShowAlwaysToggled);
			tutorial.abilityHint = UI("AbilityHint", tutorial.gameObject).AddComponent<Image>();
			tutorial.abilityHint.gameObject.SetActive(false);

			UIResultRetry retry = UI("UIResultRetry", canvas).AddComponent<UIResultRetry>();
			GameObject offer = UI("Dialog", retry.gameObject);
			retry.Dialog = offer.AddComponent<Image>();
			retry.description = Label("Description", offer);
			retry.ButtonBuy = Button("ButtonBuy", offer, retry.OnButtonRetry).gameObject;
			retry.priceField = Label("Price", retry.ButtonBuy);
			retry.price = BESetting.PriceRetry;
			retry.ButtonClose = Button("ButtonClose", offer, retry.OnButtonClose, "NO, THANKS").gameObject;
			retry.retrySound = new AudioClip { name = "Retry" };

			UIBattleHard shop = UI("UIBattleHard", canvas, typeof(Image)).AddComponent<UIBattleHard>();
			shop.hardText = Label("Hard", shop.gameObject);
			shop.products = new[] { "crystals_50", "crystals_150" };
			shop.amounts = new[] { 50, 150 };
			for (int i = 0; i < shop.products.Length; i++)
			{
				// i is copied into pack because a for loop shares one variable across its
				// iterations; without the copy, every lambda would see i after the loop (2) and
				// call Buy with an index past both packs.
				int pack = i;
				Button("ButtonPack" + (i + 1), shop.gameObject, () => shop.Buy(pack), "+" + shop.amounts[i]);
			}
			Button("ButtonClose", shop.gameObject, shop.Close, "CLOSE");

			SharingUI sharing = UI("Sharing", canvas, typeof(Image)).AddComponent<SharingUI>();
			sharing.image = UI("Image", sharing.gameObject).AddComponent<Image>();
			Button("ButtonClose", sharing.gameObject, sharing.Close, "CLOSE");

			GameObject loading = UI("Loading", canvas, typeof(Image));
			Label("Text", loading, "Loading...");
			loading.AddComponent<UILoading>().enableTime = 1;
			Obj("WindowRotator", null, typeof(WindowRotator));

			UIResult result = Engine.FindPath("Canvas/UIResult").GetComponent<UIResult>();
			result.supportFromLevel = result.supportPackFromLevel = result.doublerFromLevel = 0;
		}

		// A toggle standing at value, then calling call on each change.
		static Toggle DialogToggle(string name, GameObject parent, bool value, UnityAction<bool> call)
		{
			Toggle toggle = UI(name, parent, typeof(Image)).AddComponent<Toggle>();
			// isOn is set before the listener is added, so setting the starting value does not
			// call call.
			toggle.isOn = value;
			toggle.onValueChanged.AddListener(call);
			return toggle;
		}
	}
}
