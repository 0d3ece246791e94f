/*
 * Decides what a thrown bullet achieved and starts the matching sound and cut-in. The first
 * trigger exit or collision moves the bullet onto the BulletFinished layer and destroys the
 * Shadow-tagged object. It then routes to HitBucket, HitTarget, NearMiss or Miss based on the
 * layer it met. OnCollisionEnter stores targetData just before HitTarget reads it. The bucket,
 * target and near-miss paths then destroy every child of the scene object named Bullet.
 */
using UnityEngine;
using DG.Tweening;

public class Bullet : MonoBehaviour {

	/// <summary>
	/// Set in OnCollisionEnter only when a Target is struck. HitTarget reads its reactionCutin,
	/// entity tag and id.
	/// </summary>
	private TargetDataStruct targetData;

	public GameObject hitEffectObj;
	/// <summary>
	/// Scene object named TargetShadow. Its children share names with target objects, so a hit can
	/// fade the target's shadow along with it.
	/// </summary>
	private GameObject shadowTargetObj;

	void Start() {
		this.shadowTargetObj = GameObject.Find("TargetShadow");
	}

	void Update() {

	}

	void OnTriggerExit(Collider col) {
		// Both handlers switch the layer on their first run and return early after that, so one
		// throw produces at most one outcome.
		if (this.gameObject.layer == LayerMask.NameToLayer("BulletFinished")) {
			return;
		}
		this.gameObject.layer = LayerMask.NameToLayer("BulletFinished");
		Destroy(GameObject.FindGameObjectWithTag("Shadow"));
		// Exiting any trigger other than a MissZone only finishes the bullet, with no cut-in.
		if (col.gameObject.layer == LayerMask.NameToLayer("MissZone")) {
			Vector3 bulletPos = this.gameObject.transform.position;
			// Classifies the exit point, checking x first: a bullet at x = 0.5 counts as "Right"
			// even when its z is above -1.5. A point matching no band yields null, which NearMiss
			// treats as a plain miss.
			string missZone =
				bulletPos.x < -0.4 ? "Left" :
				bulletPos.x > 0.4 ? "Right" :
				bulletPos.z > -1.5 ? "Back" :
				bulletPos.y < 0.1 ? "Front" :
				null;
			NearMiss(missZone);
		}
	}

	void OnCollisionEnter(Collision col) {
		if (this.gameObject.layer == LayerMask.NameToLayer("BulletFinished")) {
			return;
		}
		this.gameObject.layer = LayerMask.NameToLayer("BulletFinished");
		Destroy(GameObject.FindGameObjectWithTag("Shadow"));
		// Layers not listed here finish the bullet silently, with no sound or cut-in.
		if (col.gameObject.layer == LayerMask.NameToLayer("Bucket")) {
			HitBucket();
		} else if (col.gameObject.layer == LayerMask.NameToLayer("Target")) {
			this.targetData = SingletonMonoBehaviour<ItemManager>.Instance.getTargetDataByTagName(col.gameObject.tag);
			ItemDataStruct reactionBulletData = this.targetData.reactionItem;
			// A target reacts only to the item whose name matches this bullet's object name. Any
			// other bullet makes the target punch sideways and counts as a Miss.
			if (reactionBulletData && this.gameObject.name == reactionBulletData.name) {
				GameObject shadowObj = this.shadowTargetObj.transform.FindChild(col.gameObject.name).gameObject;
				shadowObj.GetComponent<SpriteRenderer>().DOFade(0, 0.1f);
				col.gameObject.GetComponent<SpriteRenderer>().DOFade(0, 0.1f);
				HitTarget();
			} else {
				col.gameObject.transform.DOPunchPosition(new Vector3(0.1f, 0, 0), 1, 10, 1, false);
				Miss();
			}
		} else if (col.gameObject.layer == LayerMask.NameToLayer("MissZone")) {
			// Here the zone comes from the zone object's name. Only names Back, Front, Left or
			// Right give a near-miss cut-in; any other name falls back to Miss.
			string missZone = col.gameObject.name;
			NearMiss(missZone);
		} else if (col.gameObject.layer == LayerMask.NameToLayer("BackGround")) {
			Miss();
		}
	}

	private void Miss() {
		// The bullet is stopped so the hit effect spawns where it struck. The effect is destroyed
		// after one second.
		this.GetComponent<Rigidbody>().velocity = Vector3.zero;
		this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		GameObject effectInstance = Instantiate(this.hitEffectObj, this.gameObject.transform.position, Quaternion.identity);
		Destroy(effectInstance, 1);
		AudioManager.Instance.ControllSE("Collision", "Play");
		AudioManager.Instance.ControllSE("Miss", "Play");
		CutinManager.Instance.DispCutinMiss();
	}

	private void HitBucket() {
		string tagName = this.gameObject.tag;
		// The sumo tag overrides the combo tiers. The combo count is read before
		// IncrementComboCount below: 0–4 gives Success01, 5–9 gives Success02, and 10 or more
		// gives Success03.
		string successSeType =
			tagName == "SumoWrestler" ? "SumoHit" :
			UserStateManager.Instance.comboCount < 5 ? "Success01" :
			UserStateManager.Instance.comboCount < 10 ? "Success02" :
			"Success03";
		AudioManager.Instance.ControllSE(successSeType, "Play");
		CutinManager.Instance.DispCutinBucket(this.gameObject.tag);
		UserStateManager.Instance.IncrementComboCount();
		foreach (Transform child in GameObject.Find("Bullet").transform) {
			Destroy(child.gameObject);
		}
	}

	private void HitTarget() {
		CutinDataStruct cutinData = this.targetData.reactionCutin;
		// Three target tags are checked before the bullet's sumo tag, so they keep their own
		// sounds. The first of them picks one of two sounds with even odds.
		string hitType =
			this.targetData.entity.tag == "Hikakin" ? (Random.value < 0.5f ? "HikakinHit01" : "HikakinHit02") :
			this.targetData.entity.tag == "Gucci" ? "GucciHit" :
			this.targetData.entity.tag == "Silkroad" ? "SilkHit" :
			this.gameObject.tag == "SumoWrestler" ? "SumoHit" :
			cutinData.cutinType == CutinType.Slash ? "HitTarget01" :
			"HitTarget02";
		AudioManager.Instance.ControllSE(hitType, "Play");
		// While the stored collection flag for this cut-in id is false, it is set and an unlock
		// event is logged. The hit count grows on every hit.
		bool isGetItem = StorageManager.Instance.loadUserCollection(cutinData.id);
		if (!isGetItem) {
			StorageManager.Instance.saveUserCollection(cutinData.id, true);
			GAUtility.logEventAtUnlock(cutinData.label);
		}
		StorageManager.Instance.incrementHitCount(this.targetData.id);
		CutinManager.Instance.DispCutinTarget(cutinData);
		foreach (Transform child in GameObject.Find("Bullet").transform) {
			Destroy(child.gameObject);
		}
	}

	private void NearMiss(string missZone) {
		// Cut-ins are looked up by the bullet's tag. A missing zone or missing prefab gives a null
		// cutinObj, and the code falls back to a plain Miss.
		BucketCutinDataStruct bucketCutinData = SingletonMonoBehaviour<ItemManager>.Instance.getBucketCutinDataByTagName(this.gameObject.tag);
		GameObject cutinObj =
			missZone == "Back" ? bucketCutinData.missCutinB :
			missZone == "Front" ? bucketCutinData.missCutinF :
			missZone == "Left" ? bucketCutinData.missCutinL :
			missZone == "Right" ? bucketCutinData.missCutinR :
			null;
		if (!cutinObj) {
			Miss();
			return;
		}
		CutinManager.Instance.DispCutinNearMiss(cutinObj);
		AudioManager.Instance.ControllSE("NearMiss", "Play");
		foreach (Transform child in GameObject.Find("Bullet").transform) {
			Destroy(child.gameObject);
		}
	}
}
