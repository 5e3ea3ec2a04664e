namespace Pelteto
{

// 장비창 탭 타입
public enum InventoryTabType
{
	MainWeapon = 0,
	SubWeapon,
	DefenceGear,
	Accessory,
	Consumable,
	/// <summary>
	/// Boundary counts the tabs before it (5), so it can serve as a loop limit or an array size.
	/// </summary>
	Boundary,
	MAX = Boundary
};

}
