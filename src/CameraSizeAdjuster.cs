/*
 * Fits an orthographic camera to a 640 by 960 design at 100 pixels per unit, which gives a view
 * 4.8 units high, and narrows the viewport when the screen's shape differs.
 */
using UnityEngine;

public class CameraSizeAdjuster : MonoBehaviour
{
    private Camera cam;
	private float width = 640f;
	private float height = 960f;
	private float pixelPerUnit = 100f;

    void Awake()
    {
        float screen = (float)Screen.height / (float)Screen.width;
		float wanted = this.height / this.width;

        cam = GetComponent<Camera>();
        cam.orthographicSize = this.height / 2 / this.pixelPerUnit;

        // Example: a 1536x2048 screen (ratio 1.33, below 1.5) gives multi 0.469 and x 0.889, so
        // bars of about 5.6% appear on each side. A 1080x1920 screen takes the else branch with y
        // 0.844, giving bars of about 7.8% at the top and bottom.
        if (wanted > screen){
			float multi = this.height / Screen.height;
			float x = this.width / (Screen.width * multi);
			this.cam.rect = new Rect((1f - x) / 2f, 0, x, 1);
		} else {
			float multi = this.width / Screen.width;
			float y = this.height / (Screen.height * multi);
			this.cam.rect = new Rect(0, (1f - y) / 2f, 1, y);
		}
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
