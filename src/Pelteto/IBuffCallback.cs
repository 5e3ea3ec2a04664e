namespace Pelteto
{
    // 버프가 끝났을 때 알림을 받는 쪽
    public interface IBuffCallback
    {
        void buffStopped(Buff buff);
    }
}
