/*
 * Keeps a mute button's sprite in step with AudioManager.isMute and flips that flag when the
 * button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnMuteController : MonoBehaviour {
    public Sprite MuteOff;
    public Sprite MuteOn;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // The flag is polled every frame, so the sprite also follows mute changes made elsewhere.
        if(SingletonMonoBehaviour<AudioManager>.Instance.isMute) {
            this.gameObject.GetComponent<Image>().sprite = MuteOn;
        } else {
            this.gameObject.GetComponent<Image>().sprite = MuteOff;
        }
	}

    public void SwitchMute() {

        if(SingletonMonoBehaviour<AudioManager>.Instance.isMute) {
            SingletonMonoBehaviour<AudioManager>.Instance.MuteOff();
        } else {
            SingletonMonoBehaviour<AudioManager>.Instance.MuteOn();
        }
    }
}
