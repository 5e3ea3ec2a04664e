using UnityEngine;

namespace Pelteto
{

/// <summary>
/// Implemented by objects that react when a weapon or an area skill reaches them. Both calls also
/// pass the GameObject involved in the hit.
/// </summary>
public interface IHitDetectable
{
	// 무기에 의해 가격당했을때 호출된다.
	void hitByWeapon(GameObject go, WeaponItem weapon);

	// aoe에 의해 가격당했을때 호출된다.
	void hitByAoe(GameObject go, SkillTemplate skillTemplate, SkillStepTemplate skillStepTemplate);
}

}
