using System;

namespace Pelteto
{

// 생명력을 가진 개체가 구현해야하는 인터페이스
public interface ILiveable
{
	// 공격 받았을때 호출
	void damaged(BaseEntity attacker, EffectResult effectResult, SkillTemplate skillTemplate, SkillStepTemplate skillStepTemplate);

	// 죽었을때 호출
	void died(BaseEntity attacker, Action callback);

	// 부활했을때 호출 (hpRate 비율의 hp로 부활)
	void revived(float hpRate);
}

}
