// Stand-in for EnhancedScroller (namespace EnhancedUI.EnhancedScroller): src only imports this namespace (DialogExpeditionBattleInfo.cs) and uses none
// of its types, so this file only makes the namespace exist.
namespace EnhancedUI.EnhancedScroller
{
    internal static class Namespace
    {
    }
}
