// Stand-in for Unity's Shader: a named object that draws nothing. Shader.Find gives one shader per
// name (every name is "built in"); PropertyToID gives one id per property name for the whole run.
// A shader loaded from an AssetBundle (see AssetBundle.cs) also carries the properties it declares.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> builtIn = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
		static readonly object gate = new object();

		// Declared properties (name -> type as written in the bundle: Color, Vector, Float, Range, TexEnv).
		internal readonly Dictionary<int, string> declared = new Dictionary<int, string>();

		internal Shader(string shaderName)
		{
			name = shaderName;
		}

		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			lock (gate)
			{
				Shader shader;
				if (!builtIn.TryGetValue(name, out shader) || shader == null)
				{
					shader = new Shader(name);
					builtIn[name] = shader;
				}
				return shader;
			}
		}

		public static int PropertyToID(string name)
		{
			if (name == null)
				name = "";
			lock (gate)
			{
				int id;
				if (!propertyIds.TryGetValue(name, out id))
				{
					id = propertyIds.Count + 1;
					propertyIds[name] = id;
				}
				return id;
			}
		}

		internal bool Declares(int id)
		{
			return declared.ContainsKey(id);
		}
	}
}
