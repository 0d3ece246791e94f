using UnityEngine;

public class Life : MonoBehaviour {

	public Sprite life00;
	public Sprite life01;
	public Sprite life02;
	public Sprite life03;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Three or more lives, or a negative count, show the full-life sprite.
		int restLife = UserStateManager.Instance.restLife;
		this.gameObject.GetComponent <UnityEngine.UI.Image>().sprite = 
			restLife == 0 ? this.life00 :
			restLife == 1 ? this.life01 :
			restLife == 2 ? this.life02 :
			this.life03;
	}
}
