/*
 * Contract for entities that summon others. Callers pass their own sets to be filled with allies
 * or summonees, report each summonee's spawn, death and despawn, and query formation positions and
 * ownership.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{

public interface ISummonable
{
	// 펫 리스트
	void fillAllies(HashSet<BaseEntity> entities);

	// 소환수 리스트
	void fillSummonees(HashSet<BaseEntity> entities);

	void clearSummonees();

	void despawnSummonee(DataCode.Value entityCode, byte maxEntityCount);

	void entitySummoned(BaseEntity summonee);

	void summoneeDied(BaseEntity summonee);

	void summoneeDespawned(BaseEntity summonee);

	// 소환수들의 상대 생성 위치
	Vector3 getSummoneePosition(EntityPart.Value entityPart, float formationAngle, float keepDistance);

	bool isSummonerOf(BaseEntity entity);
}

}
