using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using BE;

// The chapters of the mission list. Each chapter object holds Properties: "missions" (its scene
// names), "chapter" (its number), "hard" and "insane" (1 when the mode is open in the chapter).
public class ChapterSelector : MonoBehaviour
{
	public static ChapterSelector Instance;

	public GameObject[] chapters;
	public SceneStage sceneStage;

	private int selected;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		SelectChapter(0);
	}

	public void SelectChapter(int index)
	{
		selected = index;
		sceneStage.GenerateScenesSlider();
	}

	private Properties Current()
	{
		return chapters[selected].GetComponentInChildren<Properties>();
	}

	public string GetCurrentChapterStars()
	{
		string[] missions = GetSelectedChapterMissions();
		int stars = TDDatabase.instance.Scenes.Where(x => missions.Contains(x.scene)).Sum(x => BESetting.SceneScore[x.id]);
		return string.Format("{0}/{1}", stars, missions.Length * 5);
	}

	public string[] GetSelectedChapterMissions()
	{
		return Current().getArrayPropertyValue("missions");
	}

	public bool GetCurrentChapterHardUnlock()
	{
		return Current().getPropertyValueAsInt("hard") == 1;
	}

	public bool GetCurrentChapterInsaneUnlock()
	{
		return Current().getPropertyValueAsInt("insane") == 1;
	}

	public void ForEachChapter(UnityAction<GameObject> action)
	{
		foreach (GameObject chapter in chapters)
			action(chapter);
	}
}
