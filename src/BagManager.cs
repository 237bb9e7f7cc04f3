// The bag: six slots (0-1 FOOD, 2-3 TOOL, 4-5 SECRET) holding the items taken on the next trip.
using UnityEngine;

public class BagManager : UniqueObject<BagManager>
{
	[System.Serializable]
	public class BagItem
	{
		public int id = -1;
		public ItemManager.type type;
		public bool isLock;
	}

	public const int SLOT_MAX = 6;
	private const string NONE = "NONE";

	public BagItem[] bagItemList = CreateBagItemList();
	public string[] equipItemPlaceList = new string[SLOT_MAX];

	protected override void OnAwake()
	{
		InitEquipItemPlaceList();
	}

	private static BagItem[] CreateBagItemList()
	{
		ItemManager.type[] slotType = { ItemManager.type.FOOD, ItemManager.type.FOOD, ItemManager.type.TOOL, ItemManager.type.TOOL, ItemManager.type.SECRET, ItemManager.type.SECRET };
		BagItem[] list = new BagItem[SLOT_MAX];
		for (int i = 0; i < SLOT_MAX; i++)
		{
			list[i] = new BagItem() { id = -1, type = slotType[i], isLock = false };
		}
		return list;
	}

	public bool isEquip()
	{
		for (int i = 0; i < bagItemList.Length; i++)
		{
			if (bagItemList[i].id != -1)
			{
				return true;
			}
		}
		return false;
	}

	public int GetEquipItemId(int slot)
	{
		return bagItemList[slot].id;
	}

	// The callers count the item out of and back into ItemManager.
	public void Add(int slot, int itemId)
	{
		bagItemList[slot].id = itemId;
	}

	public void Remove(int slot)
	{
		bagItemList[slot].id = -1;
	}

	public bool IsEquipItem(int itemId)
	{
		if (itemId == -1)
		{
			return false;
		}
		for (int i = 0; i < bagItemList.Length; i++)
		{
			if (bagItemList[i].id == itemId)
			{
				return true;
			}
		}
		return false;
	}

	// Minutes the trip may take: the packed items' TIME, at most what is left of the day.
	public int GetEquipItemTimeSum(float remainSeconds)
	{
		int sum = 0;
		for (int i = 0; i < bagItemList.Length; i++)
		{
			if (bagItemList[i].id != -1)
			{
				sum += ItemManager.instance.itemParamList.param[bagItemList[i].id].TIME;
			}
		}
		return Mathf.Min(sum, Mathf.FloorToInt(remainSeconds / 60f));
	}

	public void InitEquipItemPlaceList()
	{
		equipItemPlaceList = new string[SLOT_MAX];
		for (int i = 0; i < SLOT_MAX; i++)
		{
			equipItemPlaceList[i] = NONE;
		}
	}

	public void SetEquipItemPlaceList()
	{
		for (int i = 0; i < bagItemList.Length; i++)
		{
			if (bagItemList[i].id == -1)
			{
				equipItemPlaceList[i] = NONE;
				continue;
			}
			// A category naming a place is a destination (OdekakeManager.OdekakeSearch), not a tag.
			string category = ItemManager.instance.GetCategory(bagItemList[i].id);
			equipItemPlaceList[i] = PlaceManager.instance.GetPlaceID(category) != -1 ? NONE : category;
		}
	}

	public bool HasItemEffect(string category)
	{
		return HasItemEffectNum(category) > 0;
	}

	public int HasItemEffectNum(string category)
	{
		int count = 0;
		for (int i = 0; i < bagItemList.Length; i++)
		{
			if (bagItemList[i].id != -1 && ItemManager.instance.GetCategory(bagItemList[i].id) == category)
			{
				count++;
			}
		}
		return count;
	}

	public void Save()
	{
		SaveManager.instance.Write<BagItem>("bagItemList", bagItemList);
	}

	public void Load()
	{
		if (SaveManager.instance.HasKey("bagItemList"))
		{
			SaveManager.instance.Read<BagItem>("bagItemList", ref bagItemList);
		}
	}
}
