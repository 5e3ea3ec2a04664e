using UnityEngine;


namespace Pelteto
{
    // 초대장 생성시 호출될 콜백함수
    public interface IMultiPlayRaidInvitationPopupCallback
    {
        /// <summary>
        /// 현재 해당 계정에게 초대장을 보낼 수 있는지 여부를 리턴해주는 함수
        /// </summary>
        /// <param name="accountId"> 초대장을 받게 될 계정 </param>
        bool canInvite(AccountId accountId);
    }
}
