namespace Pelteto
{

// 아이템 조합 옵션
public enum ItemComposeOption
{
	Registeration,
	Release,
	Result,

	/// <summary>
	/// Boundary equals the number of options (3).
	/// </summary>
	Boundary
}

}
