// Stand-in for Unity's LayerMask: a bit mask of layers, and the table of layer names. Unity's built-in
// layers keep their numbers; any other name gets the next free user layer (8..31) the first time it is asked for.

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Names = new string[32];

		static LayerMask()
		{
			s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast";
			s_Names[4] = "Water"; s_Names[5] = "UI";
		}

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			lock (s_Names)
			{
				int i = System.Array.IndexOf(s_Names, layerName);
				if (i >= 0 || string.IsNullOrEmpty(layerName)) return i;
				for (i = 8; i < 32; i++)
					if (s_Names[i] == null) { s_Names[i] = layerName; return i; }
				return -1;
			}
		}

		public static string LayerToName(int layer)
		{
			lock (s_Names) return layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
