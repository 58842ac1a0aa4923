/*
 * Runs a one-time frame-rate test on first launch and picks a quality level from it. Start queues
 * the test unless a stored flag shows it has already run. The coroutine waits 1.5 seconds and then
 * starts counting in Update, which applies the level, stores it in PlayerInfo, refreshes settings,
 * records the flag and shows a localized message.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;

public class Benchmark : MonoBehaviour {
   
    private bool countFPS = false;
    private int frames = 0;
    private float time = 0;

    private IEnumerator StartTestFPS()
    {
        // Delay before counting, also extending the loading screen's enableTime to 5 while
        // measuring.
        yield return new WaitForSeconds(1.5f);
        countFPS = true;
        UILoading.instance.enableTime = 5;
    }

    void Start() {
        // On these two device models, switches the ocean wireframe-fix shader keyword on and its
        // opposite off.
        if (SystemInfo.deviceModel == "samsung GT-P5100" || SystemInfo.deviceModel == "ThL W8 Beyond")
        {
            Shader.EnableKeyword("OCEAN_FIX_WIREFRAME_ON");
            Shader.DisableKeyword("OCEAN_FIX_WIREFRAME_OFF");
        }

        // Runs the test only if isFirstTime is missing or not 1.
        if (!PlayerPrefs.HasKey("isFirstTime") || PlayerPrefs.GetInt("isFirstTime") != 1)
        {
            StartCoroutine(StartTestFPS());
        }
    }

    void Update()
    {
        if (!countFPS)
            return;
        time += Time.deltaTime;
        // Frames from the first second are not counted.
        if (time > 1)
        {
            frames++;
            // Decides after 4 seconds, so about 3 seconds of frames are counted. Below 90 means
            // low, 90 to 149 medium, and 150 or more high; for example, 60 fps gives about 180
            // frames, so high.
            if (time > 4)
            {
                int quality = 0;
                if (frames < 90)
                    quality = 0; //low
                else if (frames >= 90 && frames < 150)
                    quality = 1; //medium
                else if (frames >= 150)
                    quality = 2; //high

                QualitySettings.SetQualityLevel(quality, true);
                PlayerInfo.Instance.Quality = quality;
                Debug.Log("SetQualityLevel = " + quality);
                SettingsUI.Instance.Refresh();

                countFPS = false;
                UILoading.instance.enableTime = 1;

                // Stops Start from running the test on later launches.
                PlayerPrefs.SetInt("isFirstTime", 1);
                PlayerPrefs.Save();
                // The message shows the localized, upper-cased name of the chosen quality level.
                MessageBox.Instance.ShowInfoMessage(ScriptLocalization.Get("AUTOTUNE"), string.Format(ScriptLocalization.Get("AUTOTUNE_MSG"), ScriptLocalization.Get(QualitySettings.names[quality].ToUpper())));
            }

        }
    }
}
