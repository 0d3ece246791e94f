/*
 * Makes the object hop in place: at most once a second it starts a 0.5-second double jump of
 * height 30.
 */
using UnityEngine;
using DG.Tweening;

public class LoopJumpAlert : MonoBehaviour {

	private float nextTime; 

	void Start () {
		
	}
	
	void Update () {
		if(Time.time > this.nextTime){
			this.nextTime = Time.time + 1f;
			this.gameObject.transform.DOLocalJump(this.gameObject.transform.localPosition, 30, 2, 0.5f).SetEase(Ease.Linear);
		}
	}
}
