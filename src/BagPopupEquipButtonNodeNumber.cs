// Child indexes of one item node in the bag popup's list.
public enum BagPopupEquipButtonNodeNumber
{
	DESCRIPTION_NODE,
	NAME_NODE,
	HAVENUM_NODE,
	BUTTON,
	ITEM_IMAGE_DIFUSION,
}
