/*
 * Selects which inventory view is shown; Boundary, value three, counts the real views.
 */
namespace Pelteto
{

// 인벤토리 타입
public enum InventoryType
{
	Inventory = 0,
	OtherUserInfo,
	SupporterInfo,

	Boundary
};

}
