namespace Pelteto
{

/// <summary>
/// Receives a call for every spawned character except projectiles, and chooses the layer each
/// player is put on, which can differ for the local player.
/// </summary>
public interface IEntitySpawnerEvents
{
	// 캐릭터가 생성되면 이 함수가 호출된다(프로젝타일 제외)
	void entitySpawned(BaseEntity entity);

	// 플레이어가 속한 레이어를 결정한다.
	int getPlayerLayer(Player player, bool isLocalPlayer);
}

}
