// Stand-in for UI Widgets (namespace UIWidgets): src only imports this namespace (SupporterEvolView.cs) and uses none
// of its types, so this file only makes the namespace exist.
namespace UIWidgets
{
    internal static class Namespace
    {
    }
}
