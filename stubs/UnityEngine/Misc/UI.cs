// Stand-in for the Unity engine: the UnityEngine.UI namespace (uGUI), which the code imports but does not use.
namespace UnityEngine.UI
{
	internal static class NamespaceAnchor
	{
	}
}
