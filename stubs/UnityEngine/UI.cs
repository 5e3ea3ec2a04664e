// Stand-in for Unity's engine (UnityEngine.UI, UnityEngine.EventSystems): the scripts import these namespaces and call none of their types.
namespace UnityEngine.UI { internal static class Namespace { } }
namespace UnityEngine.EventSystems { internal static class Namespace { } }
