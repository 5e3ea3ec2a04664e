using UnityEngine;

namespace Pelteto
{

/// <summary>
/// Crowd-control reactions. The bool methods return false when the effect is ignored, so callers
/// must not assume that a knockback, a pause or a drag took place.
/// </summary>
public interface IUncontrollable
{
	// 반격기에의해 튕겨 나간다
	void parried(BaseEntity attacker);

	// 넉백
	bool knockedBack(Transform source, float force);

	/// <summary>
	/// 넘어지기 액션이 발생했을 경우 대상이 구현하는 함수
	/// </summary>
	/// <param name="source">끌려가는 기준 오브젝트</param>
	/// <param name="height">이동높이</param>
	/// <param name="force">이동속도</param>
	bool knockedDown(Vector3 source, float height, float force);

	/// <summary>
	/// 얼음 감옥, 돌 변신, 스턴 공격시 호출된다.
	/// </summary>
	/// <param name="duration">지속 시간</param>
	/// <param name="pauseType">정지하는 방법의 종류. PauseType 참조.</param>
	/// <returns>true:처리, false:무시, 잡혀 있는 상태에서는 무시(스턴시에만 관계됨)</returns>
	bool pause(float duration, PauseType pauseType);

	// 공격 불가
	bool skillDisabled(float duration);

	// 피격 모션 (플레이어 밀림 등)
	void recoil();

	// 피탄 가능
	void takenEnabled();

	// 피탄 불가
	void takenDisabled();

	// 공격자 : 잡기 시작됨
	void startGrab(BaseCharacter grabbee);

	// 공격자 : 잡기 종료됨
	void stopGrab();

	// 잡은사람이 잡기공격을 할 때 잡힌 무기를 활성화
	void activateGrabWeapon();

	// 피격자: 잡히기 시작함.
	void startTaken(BaseCharacter grabber);

	// 피격자: 잡히기 종료됨
	void stopTaken(SkillTemplate grabSkillTemplate, SkillStepTemplate grabStepTemplate);

	// 피격자: 밀림
	void pushBack(Transform source, int damage);

	// 해당 타겟이 PullEffect을 발생 시키는 함수.
	bool beDragged(BaseEntity puller, float speed, float space);
}

}
