using System;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
/// <summary>
/// Every request runs as a Unity coroutine and reports back through its callback, which always gets
/// two int values first and then the typed result if there is one. Callers must let the coroutine
/// finish before reading any result.
/// </summary>
internal interface INetworkProtocol
{
	// 로그인
	Coroutine login(string inputID, string inputPW, Action<int, int, RS2M_LoginResult> callbackFunction);

	// 로그아웃
	Coroutine logout(Action<int, int> callbackFunction);

	// 계정 정보
	Coroutine getAccountInfo(AccountId accountId, Action<int, int, AccountInfo> callbackFunction);

	// 아바타 선택. charID가 ulong.MaxValue이면 새로 생성. 다른 값이면 리스트에 있는 아바타 선택.
	Coroutine selectAvatar(ulong charID, Action<int, int, AvatarInfo> callbackFunction);

	// 아바타 생성
	Coroutine createAvatar(string name, DataCode.Value job, Action<int, int> callbackFunction);

	// 아바타 삭제
	Coroutine deleteAvatar(ulong charID, Action<int, int> callbackFunction);

	// 아바타 있는 장비 정보
	Coroutine getAvatarEquip(ulong charID, Action<int, int> callbackFunction);

	// 인벤 리스트
	Coroutine getInventory(AccountId accountId, Action<int, int, InventoryInfo> callbackFunction);

	// 장착
	Coroutine equip(AvatarId avatarId, uint equipmentIndex, sbyte slot, Action<int, int, EquipResult> callbackFunction);

	// 탈착
	Coroutine unequip(AvatarId avatarId, uint equipmentIndex, Action<int, int> callbackFunction);

	// 아이템 사용
	Coroutine useItem(AvatarId avatarId, DataCode.Value itemIndex, Action<int, int> callbackFunction);

	// 아이템 조합
	Coroutine recycleItem(AccountId accountId, DataCode.Value itemIndex, Action<int, int, RecycleItemResult> callbackFunction);

	// 장비 분해
	Coroutine recycleEquipment(AccountId accountId, uint equipmentIndex, DataCode.Value resourceIndex, Action<int, int, RecycleItemResult> callbackFunction);

	// 우편리스트 (10 * N)
	Coroutine getPost(AccountId accountId, Action<int, int, PostList> callbackFunction);

	// 우편리스트 (10 * N)
	Coroutine getPost(AccountId accountId, ulong lastId, Action<int, int, PostList> callbackFunction);

	// 우편 아이템 받기
	Coroutine receivePostItem(AccountId accountId, ulong postId, DataCode.Value itemIndex, Action<int, int, ReceivedPostItem> callbackFunction);

	// 재료 제조
	Coroutine createItem(AccountId accountId, DataCode.Value resourceIndex, int count, Action<int, int, CreateItemResult> callbackFunction);

	// 장비 제조
	Coroutine createEquipment(AccountId accountId, DataCode.Value resourceIndex, Action<int, int, CreateEquipmentResult> callbackFunction);

	// 직업 선택
	Coroutine changeJob(AvatarId avatarId, int targetPlayerCode, Action<int, int, JobChangeResult> callbackFunction);

	// 스킬 레벨업
	Coroutine skillLevelUp(AvatarId avatarId, SkillCategory.Value value, int slotIndex, byte level, Action<int, int, SkillLevelupResult> callbackFunction);

	// 스킬 리셋
	Coroutine skillReset(AvatarId avatarId, Action<int, int> callbackFunction);

	// 서포터 리스트
	Coroutine getSupporters(AccountId accountId, Action<int, int, SupporterInfoList> callbackFunction);

	// 서포터 대표 설정
	Coroutine setMainSupporter(AccountId accountId, DataCode.Value supporterId, Action<int, int> callbackFunction);

	// 서포터 강화
	Coroutine upgradeSupporter(AccountId accountId, DataCode.Value supporterId, int targetGrade, Action<int, int> callbackFunction);

	// 서포터 장착
	Coroutine equipSupporter(AccountId accountId, DataCode.Value supporterId, int unique_id, byte slot, Action<int, int> callbackFunction);

	// 스테이지 클리어 리스트를 받아온다.- 계정용
	Coroutine getStageClearListAccount(AccountId accountId, Action<int, int, CreateEquipmentResult> callbackFunction);

	// 스테이지 클리어 리스트를 받아온다.
	Coroutine getStageClearList(AvatarId avatarId, Action<int, int, StageClearListFromServer> callbackFunction);

	// 스테이지 시작
	Coroutine startStage(AvatarId avatarId, DataCode.Value stageId, Action<int, int, StageStartResult> callbackFunction);

	// 스테이지 클리어
	Coroutine clearStage(AvatarId avatarId, DataCode.Value stageId, int grade, int boxGold, int playtime, Action<int, int, StageClearResult> callbackFunction);

	// 스테이지 포기
	Coroutine retireStage(AvatarId avatarId, DataCode.Value stageId, Action<int, int> callbackFunction);
}

}
