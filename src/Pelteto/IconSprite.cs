namespace Pelteto
{
// 아이콘에 사용하는 이미지 관련 데이터
public static class IconSprite
{
	/// <summary>
	/// Atlas sprite names used by the item icon UI. The sprite names must match the atlas exactly.
	/// </summary>
	public const string	defaultItemGrade		= "C_ItemGrade01";		// 아이템 등급 기본
	/// <summary>
	/// This is only a prefix. The grade number and an N or R suffix are appended to build the full
	/// sprite name.
	/// </summary>
	public const string	equipmnetItemGrade		= "C_ItemGrade0";		// 장비 아이템 등급. +prefixGrade+N/R

	/// <summary>
	/// The prefix grade is appended to this to form the bead sprite name.
	/// </summary>
	public const string	prefixBead				= "Icon_Prifix";			// 프리픽스 구슬 접두어. +prefixGrade

	/// <summary>
	/// Sprite name that shows no icon.
	/// </summary>
	public const string	iconEmpty			= "empty";				// 아이콘 없음.

	public const string skillLock			= "SKL_Lock";

	public const string	costumeGradeN			= "Cos_Grade_N";
	public const string	costumeGradeR			= "Cos_Grade_R";

	//etc item 아틀라스 기본 이미지
	public const string emptyIconAtlas		= "etcitem";
	// 접두어 주문서 빈 아이콘
	public const string	prefixEmptyIcon			= "PrefixScrollEmpty";

	// 마일리지 보상 일반 아이콘
	public const string mileageRewardNormal = "Shop_5StarSummonCard";

	// 마일리지 보상 프리미엄 아이콘
	public const string mileageRewardPremium = "Shop_RegendSummonCard";

	// 카드 등급 아틀라스 이름.
	public const string cardGradeAtlasName = "CardGrade";
}

}
