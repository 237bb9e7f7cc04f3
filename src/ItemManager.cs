/*
 * Holds the inventory as a list of id and count entries, with item data looked up in itemParamList
 * by using the id as an index. It also keeps per-id flags for whether an item is new and whether
 * it is in the shop. Items in the MAGICALCLOCK category bypass the list and read or change
 * GameManager's clock counter instead. Whether an item stacks comes from its USENUM, where -1
 * means a single copy. Load creates the flag arrays, so the methods that use them depend on Load
 * having run.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : UniqueObject<ItemManager>
{
    /// <summary>
    /// Each prefix is joined to the id formatted as two digits to make a localize key, so id 5
    /// gives ITEMNAME05.
    /// </summary>
    private const string ITEM_NAME_PREFIX = "ITEMNAME";
    private const string ITEM_DESCRIPTION_PREFIX = "ITEMDESCRIPTION";
    
    [System.Serializable]
    public enum type
    {
        FOOD,
        TOOL,
        SECRET,
    }
    [System.Serializable]
    public struct ITEM
    {
        public int id;
        public int number;
    }

    public List<ITEM> itemList = new List<ITEM>();
    /// <summary>
    /// These strings follow the enum order so that (int)type indexes them, and they are compared
    /// with the TYPE column of the item data.
    /// </summary>
    private string[] typeString = new string[]
    {
        "FOOD",
        "TOOL",
        "SECRET"
    };

    public Entity_ItemParam itemParamList;
    /// <summary>
    /// Both arrays are created in Load with one slot per row of itemParamList.param, indexed by
    /// item id.
    /// </summary>
    bool[] isNew;
    bool[] isInShop;

    const int ITEM_HAVE_MAX = 7;

    protected override void OnAwake()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public string GetTypeString(type aType)
    {
        return typeString[(int)aType];
    }

    public int GetHaveItem()
    {
        return itemList.Count;
    }

    public int GetHaveItem(type aType)
    {
        int result = 0;
        for (int n = 0; n < itemList.Count; n++)
        {
            if (itemParamList.param[itemList[n].id].TYPE == typeString[(int)aType])
            {
                result++;
            }
        }
        return result;
    }

    public int GetItemID(int index)
    {
        return itemList[index].id;
    }

    public int GetItemNumber(int index)
    {
        return itemList[index].number;
    }

    /// <summary>
    /// Magical clock ids report GameManager's counter; any other id returns the count of its first
    /// list entry, or 0 when it is not held.
    /// </summary>
    public int GetItemNumberFromID(int aID)
    {
        if (isMagicalClock(aID))
        {
            return GameManager.instance.nowMagicClock;
        }
        for (int n = 0; n < itemList.Count; n++)
        {
            if (itemList[n].id == aID)
            {
                return itemList[n].number;
            }
        }
        return 0;
    }

    public bool IsGetItem(int aID)
    {
        for (int n = 0; n < itemList.Count; n++)
        {
            if (itemList[n].id == aID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An existing stackable entry adds num and is capped by itemMax, so 8 plus 5 with a cap of 10
    /// gives 10. A non-stackable item always stays at 1, and a new stackable entry starts at num as
    /// given.
    /// </summary>
    public void AddItem(int aID,int num)
    {
        if (isMagicalClock(aID))
        {
            GameManager.instance.AddMagicalClock(num);
            return;
        }
        for (int n = 0; n < itemList.Count; n++)
        {
            if (itemList[n].id == aID)
            {
                // ITEM is a struct, so this is a copy that must be written back into the list
                // after the change.
                ITEM item = itemList[n];

                if (IsComsume(aID))
                {
                    item.number += num;
                    item.number = Mathf.Min(item.number,ConstantParam.instance.GetIntValue("itemMax"));
                }
                else
                {
                    item.number = 1;
                }

                itemList[n] = item;
                return;
            }
        }
        ITEM newItem = new ITEM();
        newItem.id = aID;

        if (IsComsume(aID))
        {
            newItem.number = num;
        }
        else
        {
            newItem.number = 1;
        }

        itemList.Add(newItem);
    }

    public void ConsumeItem(int aID)
    {
        // Non-stackable items are never decremented or removed here.
        if (!IsComsume(aID))
        {
            return;
        }

        for (int n = 0; n < itemList.Count; n++)
        {
            if (itemList[n].id == aID)
            {
                ITEM item = itemList[n];
                item.number--;
                itemList[n] = item;
                // The entry is removed once its count reaches 0 or below, and the method returns
                // at that point.
                if (item.number <= 0)
                {
                    itemList.RemoveAt(n);
                    return;
                }
            }
        }
    }

    public bool IsComsume(int aID)
    {
        // A USENUM of -1 marks an item that does not stack; any other value counts as stackable.
        if (itemParamList.param[aID].USENUM == -1)
        {
            return false;
        }
        return true;
    }

    #region new系
    public void AddNewItem()
    {
    }

    public string GetCategory(int aID)
    {
        return itemParamList.param[aID].CATEGORY;
    }

    public string GetItemName(int id)
    {
        string keyText = ITEM_NAME_PREFIX + id.ToString("D2");
        return LocalizeManager.instance.GetString(keyText);
    }

    public string GetDescriptionName(int id)
    {

        string keyText = ITEM_DESCRIPTION_PREFIX + id.ToString("D2");
        return LocalizeManager.instance.GetString(keyText);
    }

    public Sprite GetSprite(int id)
    {
        // Resource names use id plus one, so id 0 loads item01, while the localize keys above use
        // the id unchanged.
        return Resources.Load<Sprite>("item" + (id + 1).ToString("D2"));
    }

    public Texture GetTexture(int id)
    {
        return Resources.Load<Texture>("item" + (id + 1).ToString("D2"));
    }

    /// <summary>
    /// For each item not yet in the shop, marks it both new and in the shop when its category
    /// matches categoryName. The same happens for FAR items when PlaceManager reports categoryName
    /// as far, and for the category tested below once all three named characters are unlocked.
    /// Afterwards the new marks are refreshed.
    /// </summary>
    public void AddNewItem(string categoryName)
    {
        for (int n = 0; n < itemParamList.param.Count; n++)
        {
            if (itemParamList.param[n].CATEGORY == categoryName && isInShop[n] == false)
            {
                isNew[n] = true;
                isInShop[n] = true;
            }
            if (itemParamList.param[n].CATEGORY == "FAR" && isInShop[n] == false && UniqueObject<PlaceManager>.instance.isFar(categoryName))
            {
            	isNew[n] = true;
            	isInShop[n] = true;
            }
            
            if (itemParamList.param[n].CATEGORY == "友達" && isInShop[n] == false && !UniqueObject<CharacterManager>.instance.IsLock(UniqueObject<CharacterManager>.instance.GetCharaId("カッちゃん")) && !UniqueObject<CharacterManager>.instance.IsLock(UniqueObject<CharacterManager>.instance.GetCharaId("ドン")) && !UniqueObject<CharacterManager>.instance.IsLock(UniqueObject<CharacterManager>.instance.GetCharaId("さやか")))
            {
                isNew[n] = true;
                isInShop[n] = true;
            }
        }

        GameManager.instance.RefreshNewMark();
    }

    public bool hasNew()
    {
        for (int n = 0; n < isNew.Length; n++)
        {
            if (isNew[n])
            {
                return true;
            }
        }
        return false;
    }

    public bool hasNew(type aType)
    {
        for (int n = 0; n < isNew.Length; n++)
        {
            if (isNew[n] && itemParamList.param[n].TYPE == GetTypeString(aType))
            {
                return true;
            }
        }
        return false;
    }

    public void deleteNew(type aType)
    {
        for (int n = 0; n < isNew.Length; n++)
        {
            // Only items of the given type lose their new flag; new items of other types keep
            // theirs.
            if (isNew[n] && itemParamList.param[n].TYPE == GetTypeString(aType))
            {
                isNew[n] = false;
            }
        }
    }

    public bool IsInShop(int id, bool onShop = true)
    {
        // Magical clocks never show as in the shop for VIP players.
        if (itemParamList.param[id].CATEGORY == "MAGICALCLOCK" && VIPManager.instance.isVip)
        {
            return false;
        }
        // For id 37, the shop view always excludes it. Other views include it once story 211 is
        // obtained, and otherwise use its stored flag.
        if (id == 37)
        {
            if (onShop)
            {
                return false;
            }
            else
            {
                if (UniqueObject<StoryManager>.instance.IsGet(211))
                {
                    return true;
                }
            }
        }
        return isInShop[id];
    }

    public bool isMagicalClock(int id)
    {
        if (itemParamList.param[id].CATEGORY == "MAGICALCLOCK")
        {
            return true;
        }
        return false;
    }
    #endregion

    #region セーブ・ロード

    public void Save()
    {
        SaveManager.instance.Write("itemList", itemList);
        SaveManager.instance.Write("itemIsNew", isNew);
        SaveManager.instance.Write("itemIsInShop", isInShop);
    }

    public void Load()
    {
        // The defaults are no new flags and each item's INSHOP value from the data, and saved
        // values are then copied over them.
        isNew = new bool[itemParamList.param.Count];
        isInShop = new bool[itemParamList.param.Count];
        
        for (int n = 0; n < itemParamList.param.Count; n++)
        {
            isNew[n] = false;
        }
        
        for (int n = 0; n < itemParamList.param.Count; n++)
        {
            isInShop[n] = itemParamList.param[n].INSHOP;
        }
        
        if (PlayerPrefs.HasKey("itemList"))
        {
            bool[] isNewTemp = new bool[itemParamList.param.Count];
            bool[] isInShopTemp = new bool[itemParamList.param.Count];
            
  SaveManager.instance.Read("itemList", ref itemList);
            SaveManager.instance.Read("itemIsNew", ref isNewTemp);
            SaveManager.instance.Read("itemIsInShop", ref isInShopTemp);
            
            // The saved arrays are copied element by element, so a saved array shorter than the
            // item table leaves the later items at their defaults.
            for (int n = 0; n < isNewTemp.Length; n++)
            {
                isNew[n] = isNewTemp[n];
            }
            for (int n = 0; n < isInShopTemp.Length; n++)
            {
                isInShop[n] = isInShopTemp[n];
            }
        }
        else
        {
            // With no saved list, the player starts with one of every FOOD item except id 37.
            for (int n = 0; n < itemParamList.param.Count; n++)
            {
                if (itemParamList.param[n].TYPE == "FOOD")
                {
                    if (n != 37)
                    {
                        AddItem(n, 1);
                    }
                }
            }
        }
    }
    #endregion
}
