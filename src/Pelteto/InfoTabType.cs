namespace Pelteto
{

// 정보창 탭 타입
public enum InfoTabType
{
    InfoTab = 0,
    BagTab,
    PrefixTab,
    /// <summary>
    /// Boundary is the number of live tabs (3). SupporterTab keeps the value 4 outside that range,
    /// so loops up to Boundary never reach it.
    /// </summary>
    Boundary,

    SupporterTab = 4, // 삭제된 타입.

    /// <summary>
    /// This is an alias of BagTab (1), not a separate tab.
    /// </summary>
    DefaultTab = BagTab,
};

}
