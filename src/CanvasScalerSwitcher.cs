/*
 * Sets the CanvasScaler on the same object to match height (1) on screens wider than 2:3 and to
 * match width (0) otherwise, the same split the camera uses for its bars.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScalerSwitcher : MonoBehaviour
{
    private float width = 640f;
    private float height = 960f;

    void Awake()
    {
        float baseRatio = (float)Screen.height / (float)Screen.width;
		float wantedRatio = this.height / this.width;

		if (wantedRatio > baseRatio){
			this.gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
		} else{
            this.gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
		}
    }
}
