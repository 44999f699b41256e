// Part of the engine stand-in (Unity is not available here): the UnityEngine.UI namespace, which a
// game file names in a using directive and uses nothing of.
namespace UnityEngine.UI
{
	internal static class Namespace { }
}
