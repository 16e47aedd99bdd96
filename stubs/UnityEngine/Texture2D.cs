// Stand-in for Unity's Texture2D: a texture that keeps real pixels (row by row from the bottom).
using System;

namespace UnityEngine {
	/// <summary>
	/// The mipmap flag is ignored and Apply does nothing, unlike Unity, whose Apply uploads changed
	/// pixels to the GPU.
	/// </summary>
	public class Texture2D : Texture {
		public TextureFormat format;
		Color[] m_arrPixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			this.width = width;
			this.height = height;
			this.format = format;
			m_arrPixels = new Color[width * height];
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
				throw new ArgumentException("Texture2D.GetPixels: block out of bounds");
			var arr = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(m_arrPixels, (y + j) * width + x, arr, j * blockWidth, blockWidth);
			return arr;
		}
		public void SetPixels(Color[] colors) {
			if (colors == null || colors.Length != width * height) throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture");
			m_arrPixels = (Color[])colors.Clone();
		}
		public bool Resize(int width, int height) {
			this.width = width;
			this.height = height;
			m_arrPixels = new Color[width * height];
			return true;
		}
		public void Apply() {}
	}
}
