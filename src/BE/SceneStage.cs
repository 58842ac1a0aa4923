/*
 * Builds the mission selection strip for the selected chapter. GenerateScenesSlider clears old
 * items and creates one per database scene named in the chapter list. It decides which items are
 * unlocked, selects the last unlocked one through OnButtonStage and scrolls to it. OnButtonStage
 * stores the active scene id, picks the difficulty mode from the chapter unlock flags and the
 * scene's stars, and highlights the item whose order it receives. OnButtonStage indexes
 * sceneImages, so GenerateScenesSlider must run first.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I2.Loc;

namespace BE
{
	public class SceneStage : MonoBehaviour
	{
		public class SceneElement
		{
			public Image image;
			public UIAnimationAlpha alphaAnimator;
		}

		public ScrollRect scrollRect;

		public GameObject panelOverlay;
		public GameObject prefabSceneItem;
		public RectTransform rtScrollContent;
		public Sprite selectedSprite;
		public Sprite nonSelectedSprite;
		public Text allStartCountText;

		/// <summary>
		/// Holds one entry per created item, in creation order, so an index equals that item's
		/// levelOrder.
		/// </summary>
		private List<SceneElement> sceneImages;


		void Awake()
		{
			this.panelOverlay.SetActive(false);
		}


		public void GenerateScenesSlider()
		{
			this.sceneImages = new List<SceneElement>();

			if (this.rtScrollContent.childCount > 0)
			{
				foreach (Transform child in this.rtScrollContent)
				{
					Destroy(child.gameObject);
				}
			}

			BESetting.Load();
			// Total stars across all scenes, compared below with each scene's needStars.
			int sumStars = BESetting.SceneScore.Sum(x => x.Value);
			this.allStartCountText.text = string.Format("{0}/{1}", BESetting.SceneScore.Sum(x => x.Value),
				TDDatabase.instance.Scenes.Count * 5);

			this.allStartCountText.text =  ChapterSelector.Instance.GetCurrentChapterStars();
			
			///specific for chapter
			
			string[] selectedMissions = ChapterSelector.Instance.GetSelectedChapterMissions();
			// This is the length of the chapter list, not the number of created items. It sizes
			// the content and sets the scroll target, so the two match only when every listed name
			// exists in the database.
			int missionsCount = selectedMissions.Length;
			int levelOrder = 0;
			int levelClearBefore = 0;
			
			int autoSelectTarget = 0;
			int autoSelectOrder = 0;

			
			
			
			foreach (var sceneType in TDDatabase.instance.Scenes)
			{
				int sceneType_id = sceneType.id;
				string sceneType_name = sceneType.scene;
				
				
				//skip levels by name;
				if (selectedMissions != null)
				{
					bool levelCorresponds = false;
					foreach (var level in selectedMissions)
					{
						if (level == sceneType_name)
						{
							levelCorresponds = true;
							break;
						}
					}

					// A skipped scene does not advance levelOrder and does not become
					// levelClearBefore.
					if (!levelCorresponds)
						continue;
				}
				
				bool bUnlocked = false;
				int prevCleared = BESetting.SceneScore[sceneType.id];
				
				/// "unlock logic"
				if (levelOrder == 0)
				{
					bUnlocked= true;
					levelClearBefore = sceneType.id;
				}
				else
				{
					bUnlocked= BESetting.SceneScore[levelClearBefore] > 0;
				}


				GameObject goItem = Instantiate(this.prefabSceneItem, Vector3.zero, Quaternion.identity) as GameObject;
				goItem.transform.SetParent(this.rtScrollContent);
				goItem.transform.localScale = Vector3.one;
				goItem.name = "Scene" + sceneType_id;


				SceneElement s = new SceneElement();
				s.image = goItem.GetComponent<Image>();
				s.alphaAnimator = goItem.GetComponent<UIAnimationAlpha>();
				sceneImages.Add(s);

				Text TitleText = goItem.transform.Find("Title").GetComponent<Text>();
				Image IconImage = goItem.transform.Find("Background").transform.Find("Image").GetComponent<Image>();
				Button btn = goItem.GetComponent<Button>();

				goItem.transform.Find("Background/NeedStartText").GetComponent<Text>().text = sceneType.needStars.ToString();
				
				
				//unlock standart
				if (bUnlocked)
				{
					TitleText.text = sceneType.GetLocalName();
					IconImage.sprite = sceneType.Icon;

					// levelOrder keeps changing across iterations, so the click handler captures
					// copies.
					int new_levelId = sceneType_id;
					int new_levelOrder = levelOrder;
				
					// Even after the previous mission is cleared, too few total stars lock the
					// item. Clearing bUnlocked here also keeps it from being auto-selected.
					if (sceneType.needStars > sumStars)
					{
						UnityEngine.Debug.Log("Mission is Lock by Starts");
						goItem.transform.Find("Bottom").gameObject.SetActive(false);

						goItem.transform.Find("Background/Star").gameObject.SetActive(true);
						goItem.transform.Find("Background/NeedStartText").gameObject.SetActive(true);
						Image imID = goItem.transform.Find("Background").transform.Find("IconLock").GetComponent<Image>();
						imID.color = new Color(1f,1f,1f,1f);
						btn.interactable = false;
						bUnlocked = false;
					}
					else
					{
						btn.onClick.AddListener(() =>
						{
							OnButtonStage(new_levelId, new_levelOrder);
						});
					
						//line render
						for (int j = 0; j < 5; j++)
						{
							Image imID = goItem.transform.Find("Bottom").transform.Find("Star" + j).GetComponent<Image>();
							imID.color = prevCleared > j ? Color.white : Color.black;
						}
					}
				}
				else ///lvl isnt unlocked
				{
					goItem.transform.Find("Bottom").gameObject.SetActive(false);
					
					 TitleText.text = sceneType.GetLocalName();
					IconImage.sprite = sceneType.Icon;

					// Locked items darken with distance. At levelOrder 6 with SceneClearCount 2
					// the grey is 0.5 − 4 × 0.045 = 0.32.
					float greyDif = 0.5f - ((levelOrder - BESetting.SceneClearCount) * 0.045f);
					IconImage.color = new Color(greyDif, greyDif, greyDif, 1);
					Image imID = goItem.transform.Find("Background").transform.Find("IconLock").GetComponent<Image>();
					imID.color = new Color(1f,1f,1f,1f);
					btn.interactable = false;
				}

				// This runs for every unlocked item, so the last unlocked item in the strip
				// becomes the selection.
				if (bUnlocked)
				{
					autoSelectTarget = sceneType.id;
					autoSelectOrder = levelOrder;
				}
				
				levelOrder++;

				levelClearBefore = sceneType.id;
			}
			
			
			// If no item stayed unlocked, id 0 at order 0 is selected.
			OnButtonStage(autoSelectTarget, autoSelectOrder);

			//center on selected
			
			LayoutElement rt = prefabSceneItem.GetComponent<LayoutElement>();
			rtScrollContent.sizeDelta = new Vector2(rt.preferredWidth*missionsCount, rt.preferredHeight);
			
			// With 10 missions and order 7 the target is 8/10 = 0.8; 7 > 5, so one item width
			// (0.1) is added, giving 0.9. Order 2 gives 0.3 − 0.1 = 0.2.
			float tarPos = (float) (autoSelectOrder + 1) / missionsCount;

			if (autoSelectOrder > missionsCount / 2f)
			{
				tarPos += rt.preferredWidth / rtScrollContent.sizeDelta.x;
			}
			else
			{
				tarPos -= rt.preferredWidth / rtScrollContent.sizeDelta.x;
			}
			StartCoroutine(iFocusOn(Mathf.Clamp01(tarPos)));

		}

		/// <summary>
		/// Sets the scroll position at the end of the frame, after the newly created items have
		/// gone through this frame's layout.
		/// </summary>
		IEnumerator iFocusOn(float x)
		{
			yield return new WaitForEndOfFrame();
			scrollRect.horizontalNormalizedPosition = x;
		}

		void Start ()
		{
			Time.timeScale = 1f;
			MenuLogic.Instance.SetMode(PlayerInfo.Instance.Mode);
		}


		/// <summary>
		/// Saves the id before counting the current scene's stars. Hard mode needs the chapter's
		/// hard unlock and more than 2 stars; insane mode also needs hard and more than 3. With
		/// both flags set, 4 stars give mode 2 and 3 stars give mode 1.
		/// </summary>
		public void OnButtonStage(int id, int order)
		{
			BESetting.ActiveSceneID = id;
			BESetting.Save();

			bool hardUnlock = ChapterSelector.Instance.GetCurrentChapterHardUnlock();
			bool insaneUnlock = hardUnlock && ChapterSelector.Instance.GetCurrentChapterInsaneUnlock();

			hardUnlock = BESetting.getCurrentSceneStarsCount() > 2 && hardUnlock;
			insaneUnlock = BESetting.getCurrentSceneStarsCount() > 3 && insaneUnlock;

			if (insaneUnlock)
			{
				MenuLogic.Instance.SetMode(2);
			}
			else if (hardUnlock)
			{
				MenuLogic.Instance.SetMode(1);
			}
			else
			{
				MenuLogic.Instance.SetMode(0);
			}
			
			//panel select
			
			for (int i = 0; i < sceneImages.Count; i++)
			{
				// Only the item at order gets the selected sprite and the alpha animation. The
				// others are set to opaque white.
				sceneImages[i].image.sprite = (i == order) ? selectedSprite : nonSelectedSprite;
				sceneImages[i].alphaAnimator.enabled = (i == order);
				if (i != order)
				{
					sceneImages[i].image.color = new Color(1f,1f,1f);
				}
			}
			
			BEAudioManager.SoundPlay(6);
			UnityEngine.Debug.Log("OnButtonStage " + id);
		}
	}
}
