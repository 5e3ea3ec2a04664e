using UnityEngine;

namespace Pelteto
{

/// <summary>
/// Lifecycle of an entity that can be placed in the world. navigatablePosition searches up to 5
/// units by default when no maxDistance is given.
/// </summary>
public interface ISpawnable
{
	// 주어진 위치에서 네비매쉬가 존재하는 가장 가까운 지점을 찾아서 반환합니다.
	Vector3 navigatablePosition(Vector3 position, float maxDistance = 5);

	// 생성되면 호출
	void spawned();

	// 삭제되면 호출
	void despawned();

	// 서포터 스폰
	void supporterSpawned(BaseEntity supporter);

	// 서포터 부활
	void supporterRevived(BaseEntity supporter);

	// 드론 스폰
	void droneSpawned(BaseEntity drone);

	// 스폰 여부
	bool isSpawned();
}

}
