/*
 * Loads its target's data by id on Start and shows its Image only when that target's canUse is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetController : MonoBehaviour {
    public TargetDataStruct targetData;
    public int id;

    void Start() {
        LoadData();
    }

    void Update() {

    }

    private void LoadData() {
        targetData = SingletonMonoBehaviour<ItemManager>.Instance.getTargetDataById(id);
        GetComponent<Image>().enabled = targetData.canUse;
    }
}
