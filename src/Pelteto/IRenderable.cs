namespace Pelteto
{

// 이펙트 처리시 Material교체가 필요할 때 : 하드스킨이 있는 캐릭터가 이에 해당
public interface IRenderable
{
	/// <summary>
	/// Called after an effect has swapped the materials, so the implementer can refresh its own
	/// renderer state.
	/// </summary>
	void materialChanged();
}

}
