// Stand-in for Unity's SerializeField attribute: marks a non-public field that Instantiate copies.
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {}
}
