using UnityEngine;
using UnityEngine.SceneManagement;
using BE;

// The loading screen. It shows when its scene starts and hides once enableTime, counted down in
// real time from when it is set, runs out; ShowAndLoad shows it and loads a mission by its id.
public class UILoading : MonoBehaviour
{
	public static UILoading instance;

	public float enableTime = 1;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		enableTime -= Time.unscaledDeltaTime;
		if (enableTime <= 0)
			gameObject.SetActive(false);
	}

	public void ShowAndLoadMenu()
	{
		Load("Stage");
	}

	public void ShowAndLoad(int sceneId)
	{
		Load(TDDatabase.GetScene(sceneId).scene);
	}

	private void Load(string scene)
	{
		gameObject.SetActive(true);
		SceneManager.LoadScene(scene);
	}
}
