/*
 * Serves the catalog of item, target and cut-in assets held in inspector lists, with lookups by id
 * or by the tag on each asset's entity. UpdateCanUseFlg copies saved ownership from StorageManager
 * into each asset's canUse flag. The usable-list queries and getNextLockItemData then read that
 * flag, so UpdateCanUseFlg needs to run after ownership changes. The next-to-unlock queries pick
 * the cheapest entry not yet available.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ItemManager : SingletonMonoBehaviour<ItemManager>
{
    [SerializeField] private List<ItemDataStruct> itemList;
    [SerializeField] private List<TargetDataStruct> targetList;
    [SerializeField] private List<CutinDataStruct> cutinList;
    [SerializeField] private List<BucketCutinDataStruct> bucketCutinList;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The flags are written onto the shared asset objects, so every holder of the same asset sees
    /// the change.
    /// </summary>
    public void UpdateCanUseFlg() {

        List<ItemDataStruct> itemDatasAll = this.getItemDatasAll();

        foreach (ItemDataStruct data in itemDatasAll) {
            bool userItemFlg = SingletonMonoBehaviour<StorageManager>.Instance.loadUserCollection(data.id);

            if (userItemFlg) {
                data.canUse = true;
            } else {
                data.canUse = false;
            }
        }

        List<TargetDataStruct> targetDatasAll = this.getTargetDatasAll();

        foreach (TargetDataStruct data in targetDatasAll)
        {
            bool userItemFlg = SingletonMonoBehaviour<StorageManager>.Instance.loadUserCollection(data.id);
            // A target stops being usable once its evolved form is owned. Example: an owned id 10
            // that evolves into id 11 stays usable until 11 is owned. evolutionData must be set
            // whenever isEvolution is true.
            bool evolutionFlg =data.isEvolution ? SingletonMonoBehaviour<StorageManager>.Instance.loadUserCollection(data.evolutionData.id) : false;

            if (userItemFlg && !evolutionFlg)
            {
                data.canUse = true;
            }
            else
            {
                data.canUse = false;
            }
        }
    }

    /// <summary>
    /// First throws InvalidOperationException when no entry has the id, and with duplicate ids the
    /// earliest entry in the list wins. The other id and tag lookups behave the same way.
    /// </summary>
    public ItemDataStruct getItemDataById(int _id)
    {
        return this.itemList.Where(x => x.id == _id).First();
    }

    /// <summary>
    /// Matches on the tag of the entity prefab, so every listed asset needs an entity.
    /// </summary>
    public ItemDataStruct getItemDataByTagName(string _name)
    {
        return this.itemList.Where(x => x.entity.tag == _name).First();
    }

    public List<ItemDataStruct> getItemDatasAtUseble()
    {
        return this.itemList.Where(x => x.canUse == true).ToList();
    }


    /// <summary>
    /// Returns a new list, but its elements are the same asset objects, so changes made to them are
    /// shared.
    /// </summary>
    public List<ItemDataStruct> getItemDatasAll() {
        return this.itemList.ToList();
    }

    public TargetDataStruct getTargetDataById(int _id)
    {
        return this.targetList.Where(x => x.id == _id).First();
    }

    public TargetDataStruct getTargetDataByTagName(string _name)
    {
        return this.targetList.Where(x => x.entity.tag == _name).First();
    }

    /// <summary>
    /// Finds the target that evolves into the given one, i.e. its earlier form. Returns null
    /// instead of throwing when there is none.
    /// </summary>
    public TargetDataStruct getTargetDatasByEvolutionData(TargetDataStruct _evolutionData)
    {
        List<TargetDataStruct> list = this.targetList.Where(x => x.evolutionData == _evolutionData).ToList();

        return list.Count == 0 ? null : list.First();
    }

    public List<TargetDataStruct> getTargetDatasAtUseble()
    {
        return this.targetList.Where(x => x.canUse == true).ToList();
    }

    public List<TargetDataStruct> getTargetDatasAll() {
        return this.targetList.ToList();
    }

    public CutinDataStruct getCutinDataById(int _id)
    {
        return this.cutinList.Where(x => x.id == _id).First();
    }

    public CutinDataStruct getCutinDataByTagName(string _name)
    {
        return this.cutinList.Where(x => x.entity.tag == _name).First();
    }

    public List<CutinDataStruct> getCutinDatasAll()
    {
        return this.cutinList.ToList();
    }

    public BucketCutinDataStruct getBucketCutinDataByTagName(string _tag){
        return this.bucketCutinList.Where(x => x.reactionItem.entity.tag == _tag).First();
    }

    /// <summary>
    /// Reads canUse, so UpdateCanUseFlg should run first. Only a higher price is skipped, so an
    /// equal price replaces the current pick: unusable prices 300, 200, 200 yield the second 200.
    /// Returns null when every item is usable.
    /// </summary>
    public ItemDataStruct getNextLockItemData() {
        List<ItemDataStruct> list = this.getItemDatasAll();

        int nextItemPrice = int.MaxValue;
        ItemDataStruct nextItemData = CreateInstance<ItemDataStruct>();

        bool isFound = false;
        foreach (ItemDataStruct data in list){
            if (data.canUse || data.price > nextItemPrice){
                continue;
            }
            isFound = true;
            nextItemData = data;
            nextItemPrice = data.price;
        }

        return isFound ? nextItemData : null;
    }

    public TargetDataStruct getNextLockTargetData()
    {
        List<TargetDataStruct> list = this.getTargetDatasAll();

        int nextTargetPrice = int.MaxValue;
        TargetDataStruct nextTargetData = CreateInstance<TargetDataStruct>();
        bool isFound = false;
        foreach (TargetDataStruct data in list)
        {
            // Unlike the item version, this checks saved ownership directly instead of canUse. It
            // also skips any target whose id is in LoginManager's idList, and ties on price again
            // go to the later entry.
            bool loginBonusFlg = false;
            foreach (int i in SingletonMonoBehaviour<LoginManager>.Instance.idList){
                if (data.id == i){
                    loginBonusFlg = true;
                    break;
                }
            }

            bool userItemFlg = SingletonMonoBehaviour<StorageManager>.Instance.loadUserCollection(data.id);

            if (userItemFlg || loginBonusFlg || data.price > nextTargetPrice)
            {
                continue;
            }
            isFound = true;
            nextTargetData = data;
            nextTargetPrice = data.price;
        }

        return isFound ? nextTargetData : null;
    }

    /// <summary>
    /// The flags are ordered items, then targets, then cut-ins. With 3 items and 2 targets, the
    /// first target sits at index 3 and the first cut-in at index 5.
    /// </summary>
    public List<bool> getUserCollectionList() {

        List<bool> itemlist = this.itemList.Select(x => x.isUnlockDefault).ToList();
        List<bool> targetlist = this.targetList.Select(x => x.isUnlockDefault).ToList();
        List<bool> cutinlist = this.cutinList.Select(x => x.isUnlockDefault).ToList();

        return itemlist.Concat(targetlist).Concat(cutinlist).ToList();
    }
}
