using UnityEngine;

namespace Pelteto
{
// 초대장 결과
public enum InvitationRejectReason
{
    /// <summary>
    /// The reasons rely on the default values 0 to 4, so adding an entry in the middle shifts every
    /// value after it.
    /// </summary>
    Reject = 0, // 거절
    AlreadyInviting, // 이미 초대장이 생성된 유저.
    AlreadyEntered, // 이미 입장가능한 유저
    MultiPlaying, // 멀티 플레이 진행 중인 유저.
    LowLevel, // 초대 정책상 레벨이 안되는 유저.
};

}
