// Stand-in of Unity's scripting API: RPCMode, who an RPC goes to.
namespace UnityEngine {
	public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }
}
