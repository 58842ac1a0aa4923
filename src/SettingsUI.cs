/*
 * Shows the localized, upper-cased name of the quality level at index PlayerInfo.Instance.Quality
 * in a label, at Start and on each Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

// The settings window's quality line.
public class SettingsUI : MonoBehaviour
{
	public static SettingsUI Instance;

	public Text quality;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		quality.text = ScriptLocalization.Get(QualitySettings.names[PlayerInfo.Instance.Quality].ToUpper());
	}
}
