/*
 * Shows a paged help panel by sliding helpObj horizontally. Page N sits at x = 1480 - 740*N.
 * Opening resets to page 1, and closing returns the panel to x = 1480.
 */
using UnityEngine;

public class HelpController : MonoBehaviour {

    public GameObject helpObj;

    private int currentPage = 1;
    private float defaultX = 1480f;
    private float pageWidth = 740f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void DispHelpView() {
        helpObj.SetActive(true);
        currentPage = 1;
        moveToPage(currentPage);
    }

    public void CloseHelpView() {
        helpObj.SetActive(false);
        helpObj.transform.localPosition = new Vector3(defaultX, 0f, 0f);
    }

    public void MoveRight() {
        currentPage++;
        moveToPage(currentPage);
    }

    public void MoveLeft() {
        currentPage--;
        moveToPage(currentPage);
    }


    private void moveToPage(int page) {
        // The position comes from currentPage. Page 1 gives 740, page 2 gives 0, and page 3 gives
        // -740.
        float toX = defaultX - pageWidth * currentPage;
        helpObj.transform.localPosition = new Vector3(toX, 0f, 0f);
    }
}
