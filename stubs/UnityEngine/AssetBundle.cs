// Stand-in for Unity's AssetBundle and AssetBundleCreateRequest, with a bundle format of the
// stand-in's own (Unity's binary format is not read). A bundle is UTF-8 text, lines split by "\n"
// ("\r\n" accepted):
//   SHADERBUNDLE
//   <shader name>
//   <property name>:<type>      (zero or more lines; type is Color, Vector, Float, Range or TexEnv)
// e.g. "SHADERBUNDLE\nCustom/Tile\n_Color:Color\n_MainTex:TexEnv\n". The bundle's main asset is a
// new Shader of that name declaring those properties. Any other bytes give a request whose
// assetBundle is null, with an error logged, as Unity does for data it cannot read.
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		internal const string Header = "SHADERBUNDLE";

		Object mMainAsset;

		AssetBundle() { name = ""; }

		public Object mainAsset { get { return mMainAsset; } }

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			return new AssetBundleCreateRequest(Parse(binary));
		}

		static AssetBundle Parse(byte[] binary)
		{
			string[] lines = binary == null ? new string[0] : Encoding.UTF8.GetString(binary).Replace("\r\n", "\n").Split('\n');
			if (lines.Length < 2 || lines[0] != Header || lines[1].Length == 0)
			{
				Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
				return null;
			}
			Shader shader = new Shader(lines[1]);
			for (int i = 2; i < lines.Length; i++)
			{
				int colon = lines[i].LastIndexOf(':');
				if (colon > 0)
					shader.declared[Shader.PropertyToID(lines[i].Substring(0, colon))] = lines[i].Substring(colon + 1);
			}
			AssetBundle bundle = new AssetBundle();
			bundle.mMainAsset = shader;
			return bundle;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && mMainAsset != null)
				DestroyImmediate(mMainAsset);
			mMainAsset = null;
			DestroyImmediate(this);
		}
	}

	// The bundle is read at once, so the request is done as soon as it is made.
	public sealed class AssetBundleCreateRequest
	{
		readonly AssetBundle mBundle;

		internal AssetBundleCreateRequest(AssetBundle bundle) { mBundle = bundle; }

		public bool isDone { get { return true; } }
		public AssetBundle assetBundle { get { return mBundle; } }
	}
}
