namespace Pelteto
{
// 체력에 영향을 주는 액션이 적용될 수 있는 개체가 구현하는 인터페이스
public interface IEffectable
{
	// 잡기 가능 표시
	void showGrabAlaram(bool on);

	// 닷징이 발생 했을 때 호출
	void dodged();

	// 카운터 떴을 때 호출
	void countered();

	// 효과 결과 적용
	void applyEffectResult(BaseEntity attacker, EffectResult effectResult, SkillTemplate skillTemplate, SkillStepTemplate skillStepTemplate, string messagePrefixTxtId);
}

}
