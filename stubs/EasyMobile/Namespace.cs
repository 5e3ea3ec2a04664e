// Stand-in for Easy Mobile (namespace EasyMobile): src only imports this namespace (AccountInfoPopup.cs) and uses none
// of its types, so this file only makes the namespace exist.
namespace EasyMobile
{
    internal static class Namespace
    {
    }
}
