// Stand-in of Unity's scripting API: NetworkPlayer, a peer of the network (only the local one here).
namespace UnityEngine {
	public struct NetworkPlayer {}
}
