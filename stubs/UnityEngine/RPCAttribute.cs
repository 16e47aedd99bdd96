// Stand-in of Unity's scripting API: RPCAttribute, marks a method NetworkView.RPC may call.
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPCAttribute : Attribute {}
}
