using UnityEngine;

namespace Pelteto
{

// 투사체 콜백 인터페이스
public interface IProjectileCallback
{
	// 투사체 피격 후 소멸시 호출
	void projectileImpacted(Projectile projectile);

	// 투사체 명중시 호출
	bool projectileHit(Projectile projectile, GameObject hittee);

	// 투사체 피격 후 폭발할 때 호출
	void projectileExplode(Projectile projectile);

	// 한명에게만 피해를 입히는 스킬에 대해 적용됩니다.(근접 스킬 등은 영향이 없습니다.)
	// 피격 후 연쇄적으로 다른 타겟을 지정 하도록 만듭니다.
	BaseEntity selectNextTarget(Projectile projectile, BaseEntity target, float effectiveDistance);
}

}
