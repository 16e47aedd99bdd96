// Stand-in for Unity's Renderer: materials handed out as per-renderer copies on first access; nothing is drawn.
namespace UnityEngine {
	/// <summary>
	/// Unlike Unity, there is no sharedMaterial or sharedMaterials, so every read goes through the
	/// per-renderer copies.
	/// </summary>
	public class Renderer : Component {
		public bool enabled = true;
		Material[] m_arrMaterials = new Material[0];
		bool m_bInstanced;

		public Material[] materials {
			get {
				if (!m_bInstanced) {
					for (int i = 0; i < m_arrMaterials.Length; i++)
						if (m_arrMaterials[i] != null) m_arrMaterials[i] = new Material(m_arrMaterials[i]);
					m_bInstanced = true;
				}
				return (Material[])m_arrMaterials.Clone();
			}
			set { m_arrMaterials = (Material[])value.Clone(); m_bInstanced = false; }
		}
		public Material material {
			get { Material[] arr = materials; return arr.Length > 0 ? arr[0] : null; }
			set { if (m_arrMaterials.Length == 0) m_arrMaterials = new Material[1]; m_arrMaterials[0] = value; }
		}

		internal override void OnCloned() { m_bInstanced = false; }
	}
}
