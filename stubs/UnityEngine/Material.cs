// Stand-in for Unity's Material: named colours, floats and texture offsets kept as data.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Stores each value set by name in a dictionary; unlike Unity, there is no shader, and no
	/// getter for floats or texture offsets.
	/// </summary>
	public class Material : Object {
		Dictionary<string, Color> m_dictColors = new Dictionary<string, Color>();
		Dictionary<string, float> m_dictFloats = new Dictionary<string, float>();
		Dictionary<string, Vector2> m_dictOffsets = new Dictionary<string, Vector2>();

		public Material() {}
		public Material(Material source) {
			name = source.name;
			m_dictColors = new Dictionary<string, Color>(source.m_dictColors);
			m_dictFloats = new Dictionary<string, float>(source.m_dictFloats);
			m_dictOffsets = new Dictionary<string, Vector2>(source.m_dictOffsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { return m_dictColors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { m_dictColors[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { m_dictFloats[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_dictOffsets[propertyName] = offset; }
	}
}
