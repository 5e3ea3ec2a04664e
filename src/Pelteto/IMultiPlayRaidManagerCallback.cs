using UnityEngine;

namespace Pelteto
{
// 멀티플레이 레이드 매니저 콜백 인터페이스
public interface IMultiPlayRaidManagerCallback
{
	// 공격대 로비 다이얼로그가 생성 되었을 때.
	void lobbyDialogOpened( DialogMultiPlayRaidLobby lobby );
	// 공격대 로비 다이얼로그가 소멸 되었을 때.
	void lobbyDialogClosed();

	// 파티 모집 시작할 때.
	void startMatching();
	// 파티 모집 중단할 때.
	void cancelMatching();

	// 파티원 추방할 때.
	void kickMember( AvatarId memberAvatarId );

	// 초대장 보낼 때.
	void invitePlayer( AccountId accountId );


	// 현재 선택되어 있는 레이드 코드를 리턴.
	DataCode.Value getRaidCode();

	// 레이드 중인지.
	bool isPlaying();
}
}
