// Stand-in of Unity's scripting API: NetworkView; an RPC runs locally, on its own GameObject, whatever the mode.
using System;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// On each live component, invokes the most derived [RPC] method of that name, and logs call
	/// errors instead of throwing them.
	/// </summary>
	public class NetworkView : Behaviour {
		public void RPC(string name, RPCMode mode, params object[] args) {
			bool bFound = false;
			foreach (Component c in gameObject.m_listComponents.ToArray()) {
				if (c.m_bDestroyed) continue;
				for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
					MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						x => x.Name == name && x.IsDefined(typeof(RPCAttribute), false));
					if (m == null) continue;
					bFound = true;
					try { m.Invoke(c, args); }
					catch (TargetInvocationException e) { Engine.LogError((e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message + " in RPC " + t.Name + "." + name); }
					catch (ArgumentException e) { Engine.LogError("RPC " + name + " called with wrong arguments: " + e.Message); }
					catch (TargetParameterCountException) { Engine.LogError("RPC " + name + " called with the wrong number of arguments"); }
					break;
				}
			}
			if (!bFound) Engine.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + gameObject.name + "'");
		}
	}
}
