/*
 * Holds the pause flag that Main's Update and coroutines read. Pause and Restart only toggle that
 * flag, while the pause view also sets Time.timeScale to 0, pauses the BGM and shows a rect
 * banner, and hiding the view undoes each step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseManager : SingletonMonoBehaviour<PauseManager> {
	public GameObject pauseObj;
	public bool isPause;

	void Start() {}

	public void Pause() {
		isPause = true;
	}

	public void Restart() {
		isPause = false;
	}

	public void DispPauseView() {
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Tap01", "Play");
		SingletonMonoBehaviour<AudioManager>.Instance.PauseBGM();
		pauseObj.SetActive(true);
		// A time scale of 0 also stops physics and scaled waits, which the flag alone does not.
		Time.timeScale = 0;
		SingletonMonoBehaviour<AdfurikunManager>.Instance.showRectBanner();
		Pause();
    }

    public void HiddenPauseView() {
        SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Tap01", "Play");
		SingletonMonoBehaviour<AudioManager>.Instance.UnPauseBGM();
		pauseObj.SetActive(false);
        Time.timeScale = 1;
 		SingletonMonoBehaviour<AdfurikunManager>.Instance.hideRectBanner();
		Restart();
    }

    public void GotoTitle()
    {
		SingletonMonoBehaviour<AdfurikunManager>.Instance.hideRectBanner();
        SceneManager.LoadScene ("title_scene");
    }
}
