/*
 * Holds the current wind value windPower, turns a windmill by it every frame, and shows its
 * direction and strength on an arrow and a label. UpdateWindAtInterval is the periodic entry
 * point: from combo 10 on, it starts resetWind once nextResetTime has passed. resetWind schedules
 * the next change from GetResetSpan, rolls a new value within a combo-based range, optionally
 * plays a wind sound and waits half a second, then updates the arrow sprite, its facing and the
 * label text and colour through TextManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class WindManager : SingletonMonoBehaviour<WindManager>
{

    public GameObject windmillObj;
    public GameObject windTextObj;
    public GameObject windArrowObj;
    public Sprite windArrow01;
    public Sprite windArrow02;
    public Sprite windArrow03;
    public Sprite windArrow04;
    public Sprite windArrow05;
    public float windPower;
    private float nextResetTime;
    private Color32 textColor01 = new Color32(102, 255, 255, 255);
    private Color32 textColor02 = new Color32(102, 255, 0, 255);
    private Color32 textColor03 = new Color32(255, 255, 0, 255);
    private Color32 textColor04 = new Color32(255, 153, 0, 255);
    private Color32 textColor05 = new Color32(255, 0, 0, 255);

    void Start(){
    }

    void Update()
    {
        // 風車の回転速度を変えておく 風速値を*100
        windmillObj.transform.localEulerAngles = new Vector3(0, 0, Time.time * windPower * 100);
    }

    public float GetResetSpan()
    {
        // Intervals shorten as the combo grows. From combo 50 on, Random.Range with int arguments
        // picks 2, 3 or 4 seconds.
        int comboCount = SingletonMonoBehaviour<UserStateManager>.Instance.comboCount;
        // 風更新のインターバル
        float resetSpan =
            (comboCount < 15) ? 5.5f :
            (comboCount < 20) ? 4.5f :
            (comboCount < 25) ? 3.5f :
            (comboCount < 30) ? 2.5f :
            (comboCount < 50) ? 2.5f : Mathf.FloorToInt(Random.Range(2, 5));
        Mathf.FloorToInt(Random.Range(1, 5));
        return resetSpan;
    }

    public void UpdateWindAtInterval()
    {
        // Below combo 10 the wind is not changed here.
        if (SingletonMonoBehaviour<UserStateManager>.Instance.comboCount < 10 || Time.time < nextResetTime)
        {
            return;
        }
        bool isDelay = true;
        StartCoroutine(resetWind(isDelay));
    }

    // 風リセット
    public IEnumerator resetWind(bool isDelay)
    {
        // 風の変化インターバルスパンが短くなる方向
        nextResetTime = Time.time + GetResetSpan();
        // 風の強さをランダム生成
        int comboCount = SingletonMonoBehaviour<UserStateManager>.Instance.comboCount;
        // nextResetTime is set before the delay, so UpdateWindAtInterval does not start a second
        // reset while this one waits. The range by combo is 2, 3 and 4, then 3 for combos 10–14
        // and 5 from combo 15.
        float maxWindPower =
            (comboCount < 4) ? 2 :
            (comboCount < 6) ? 3 :
            (comboCount < 10) ? 4 :
            (comboCount < 15) ? 3 : 5;
        // Float Random.Range, floored to one decimal toward negative infinity: 2.37 becomes 2.3
        // and −2.37 becomes −2.4.
        float windPowerNew = Mathf.Floor(Random.Range(-maxWindPower, maxWindPower) * 10) / 10;

        if (isDelay)
        {
            // 風音
            SingletonMonoBehaviour<AudioManager>.Instance.ControllSE("Wind", "Play");
            yield return new WaitForSeconds(0.5f);
        }
        // 風値更新
        windPower = windPowerNew;
        // 矢印を左向きにする
        windArrowObj.GetComponent<RectTransform>().localEulerAngles = (windPowerNew < 0) ? new Vector3(0, 180, 0) : new Vector3(0, 0, 0);
        // 矢印の値を動的に変更する
        float windStrength = Mathf.Abs(windPowerNew);
        // One-unit strength bands choose the sprite and colour alike, so 2.4 uses the third sprite
        // and yellow text. Negative wind was already mirrored above by a 180° Y rotation.
        Sprite arrowSprite =
            (windStrength < 1) ? windArrow01 :
            (windStrength < 2) ? windArrow02 :
            (windStrength < 3) ? windArrow03 :
            (windStrength < 4) ? windArrow04 : windArrow05;
        windArrowObj.GetComponent<Image>().sprite = arrowSprite;
        // 風速テキストを動的に変更する
        string windText = Mathf.Abs(windPower).ToString("F1") + "M";

        // The label shows only the magnitude, with one decimal and an M, so −2.4 gives 2.4M; the
        // arrow carries the direction.
        Color32 textColor = 
            (windStrength < 1) ? textColor01 :
            (windStrength < 2) ? textColor02 :
            (windStrength < 3) ? textColor03 :
            (windStrength < 4) ? textColor04 : textColor05;
        SingletonMonoBehaviour<TextManager>.Instance.UpdateWindText(windText, textColor);
    }

}
