namespace Pelteto
{

/// <summary>
/// Connects a character to the multiplayer session. It covers loopback for the local player,
/// handing control to AI when a player leaves, and host migration.
/// </summary>
public interface IMultiPlayable
{
	/// <summary>
	/// 루프백 전용 기능으로, 로컬 플레이어 캐릭터로 활동할 때 호출된다.
	/// </summary>
	/// <param name="on"> true이면 활성화, false이면 비활성화 </param>
	void setLoopback(bool on);

	/// <summary>
	/// 멀티플레이 게임 중 플레이어가 접속을 종료해서 그 플레이어 캐릭터가 AI제어되기 시작하거나, 종료할 때 호출된다. 
	/// 즉, 해당 캐릭터의 제어권이 이전되면 호출된다.(ex.호스트이전)
	/// </summary>
	/// <param name="hasAuthority"> true이면 원격 캐릭터가 AI 제어된다. false이면 AI 제어가 종료 </param>
	void aiReplaced(bool hasAuthority);

	/// <summary>
	/// 멀티 플레이 세션 관리자(호스트 캐릭터)가 접속 종료하면서 호스트 이전이 발생할 때, 모든 캐릭터에 전파가 일어나며 호출된다.
	/// </summary>
	void hostMigrated();


	/// <summary>
	/// 캐릭터가 AI제어 상태인지 아닌지를 체크한다.
	/// </summary>
	/// <returns>true이면 AI제어</returns>
	bool isAiControlled();
}

}
