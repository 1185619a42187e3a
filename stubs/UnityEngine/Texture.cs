// Stand-in for Unity's Texture and Texture2D: keeps size, settings and pixels set on it; LoadImage
// reads a PNG's width and height from its header (pixels are not decoded); nothing is drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int mWidth;
		internal int mHeight;

		public virtual int width { get { return mWidth; } }
		public virtual int height { get { return mHeight; } }
		public FilterMode filterMode { get; set; }
		public int anisoLevel { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			name = "";
			Reshape(width, height);
		}

		void Reshape(int w, int h)
		{
			mWidth = w;
			mHeight = h;
			pixels = new Color[System.Math.Max(0, w) * System.Math.Max(0, h)];
		}

		public bool LoadImage(byte[] data)
		{
			// PNG: 8-byte signature, then the IHDR chunk whose data starts with width and height (big endian).
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G'
				|| data[12] != (byte)'I' || data[13] != (byte)'H' || data[14] != (byte)'D' || data[15] != (byte)'R')
				return false;
			int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			if (w <= 0 || h <= 0 || (long)w * h > 64L * 1024 * 1024)
				return false;
			Reshape(w, h);
			return true;
		}

		public void LoadRawTextureData(byte[] data)
		{
			for (int i = 0; i < pixels.Length && i * 4 + 3 < data.Length; i++)
				pixels[i] = new Color(data[i * 4] / 255f, data[i * 4 + 1] / 255f, data[i * 4 + 2] / 255f, data[i * 4 + 3] / 255f);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < mWidth && y < mHeight)
				pixels[y * mWidth + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			if (mWidth == 0 || mHeight == 0)
				return default(Color);
			x = System.Math.Clamp(x, 0, mWidth - 1);
			y = System.Math.Clamp(y, 0, mHeight - 1);
			return pixels[y * mWidth + x];
		}

		public void Apply() { }

		public void Compress(bool highQuality) { }
	}
}
