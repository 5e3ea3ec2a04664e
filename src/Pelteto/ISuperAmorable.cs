namespace Pelteto
{

/// <summary>
/// Turns super armor on and off for the entity.
/// </summary>
public interface ISuperAmorable
{
	/// <summary>
	/// 슈퍼아머 여부를 셋팅한다.
	/// </summary>
	/// <param name="on"> true이면 슈퍼아머 </param>
	void superArmorSet(bool on);
}

}
