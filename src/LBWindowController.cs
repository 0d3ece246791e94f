/*
 * Runs the login bonus window. Visibility is switched on the Canvas component rather than the
 * GameObject. open starts a coroutine that fills in the bonus texts and ticks off each day's
 * thumbnail, found by child name "1", "2", and so on. The latest day's tick and "GetText" label
 * appear only after a one-second pause.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LBWindowController : MonoBehaviour {

	private Canvas canvas;
    public GameObject thumbnails;
    public Text TodayText;
    public Text NextText;


	void Awake(){
		canvas = GetComponent<Canvas>();
		hide();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void open(int loginDays) {
		StartCoroutine(show(loginDays));
	}

    public void close() {
		hide();
	}

	private void hide(){
		canvas.enabled = false;
	}

	private IEnumerator show(int loginDays) {
		canvas.enabled = true;
        UpdateLoginBonusText(loginDays);

        int day = 1;
        // Days 1 through loginDays are marked. With loginDays 3, days 1 and 2 are checked at once;
        // after one second, day 3 gets its GetText and check mark.
        while(day <= loginDays) {
            if(day == loginDays) {
                float delay = 1f;
                yield return new WaitForSeconds(delay);
                // "F0" on an int yields the plain number, such as "3", which must match a child's
                // name under thumbnails.
                thumbnails.transform.FindChild(day.ToString("F0")).FindChild("GetText").gameObject.GetComponent<Text>().enabled = true;
            }
            thumbnails.transform.FindChild(day.ToString("F0")).FindChild("CheckMark").gameObject.GetComponent<Image>().enabled = true;

            day++;
        }
    }

    private void UpdateLoginBonusText(int day) {
        int[] ids = SingletonMonoBehaviour<LoginManager>.Instance.idList;
        // day is 1-based, so day 1 reads idList[0]. A day outside 1 to idList.Length would index
        // past the array.
        TargetDataStruct target = SingletonMonoBehaviour<ItemManager>.Instance.getTargetDataById(ids[day-1]);

        TodayText.text = "今日のプレゼントは" + "\n「<color=yellow>"  + target.label + "</color>」";

        // The text about upcoming rewards is fixed for days 1 and 2; day 3 and later get a general
        // prompt.
        if(day == 1) {
            NextText.text = "明日は「<color=yellow>まるお</color>」" + "\n"
                          + "明後日は「<color=yellow>TAKUMI</color>」" + "\n"
                          + "をプレゼント！" + "\n";
        } else if(day == 2){
            NextText.text = "明日は「<color=yellow>TAKUMI</color>」" + "\n"
                          + "をプレゼント！" + "\n";
        } else {
            NextText.text = "どんどん遊んで他のオブジェも" + "\n"
                          + "アンロックしよう！";
        }
    }
}
