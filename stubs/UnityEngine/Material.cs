// Stand-in for Unity's Material: keeps its shader and its property values (floats, colours,
// vectors, textures, texture scale and offset) by property id and by name; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Shader mShader;
		Dictionary<int, object> values = new Dictionary<int, object>();
		Dictionary<int, Vector2> texScales = new Dictionary<int, Vector2>();
		Dictionary<int, Vector2> texOffsets = new Dictionary<int, Vector2>();

		// The renderer this material was instantiated for by Renderer.material(s), if any.
		internal Renderer instanceOwner;

		public Material(Shader shader)
		{
			mShader = shader;
			name = "";
		}

		public Material(Material source)
		{
			name = source.name;
			mShader = source.mShader;
			values = new Dictionary<int, object>(source.values);
			texScales = new Dictionary<int, Vector2>(source.texScales);
			texOffsets = new Dictionary<int, Vector2>(source.texOffsets);
		}

		public Shader shader
		{
			get { return mShader; }
			set { mShader = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public bool HasProperty(int nameID)
		{
			// A property counts as present here once any value has been stored for it, even when
			// the shader does not declare it; in Unity the answer comes from the shader alone.
			return values.ContainsKey(nameID) || (mShader != null && mShader.Declares(nameID));
		}

		public bool HasProperty(string propertyName) { return HasProperty(Shader.PropertyToID(propertyName)); }

		/// <summary>
		/// A property that was never set reads as default(T), zero or null, not as the shader's
		/// default value that a Unity material starts out with.
		/// </summary>
		T Get<T>(int id)
		{
			object value;
			return values.TryGetValue(id, out value) && value is T ? (T)value : default(T);
		}

		public void SetFloat(int nameID, float value) { values[nameID] = value; }
		public void SetFloat(string propertyName, float value) { SetFloat(Shader.PropertyToID(propertyName), value); }
		public float GetFloat(int nameID) { return Get<float>(nameID); }
		public float GetFloat(string propertyName) { return GetFloat(Shader.PropertyToID(propertyName)); }

		public void SetColor(int nameID, Color value) { values[nameID] = value; }
		public void SetColor(string propertyName, Color value) { SetColor(Shader.PropertyToID(propertyName), value); }
		public Color GetColor(int nameID) { return Get<Color>(nameID); }
		public Color GetColor(string propertyName) { return GetColor(Shader.PropertyToID(propertyName)); }

		public void SetVector(int nameID, Vector4 value) { values[nameID] = value; }
		public void SetVector(string propertyName, Vector4 value) { SetVector(Shader.PropertyToID(propertyName), value); }
		public Vector4 GetVector(int nameID) { return Get<Vector4>(nameID); }
		public Vector4 GetVector(string propertyName) { return GetVector(Shader.PropertyToID(propertyName)); }

		public void SetTexture(int nameID, Texture value) { values[nameID] = value; }
		public void SetTexture(string propertyName, Texture value) { SetTexture(Shader.PropertyToID(propertyName), value); }
		public Texture GetTexture(int nameID)
		{
			Texture texture = Get<Texture>(nameID);
			return texture == null ? null : texture;
		}
		public Texture GetTexture(string propertyName) { return GetTexture(Shader.PropertyToID(propertyName)); }

		public void SetTextureScale(string propertyName, Vector2 scale) { texScales[Shader.PropertyToID(propertyName)] = scale; }
		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 scale;
			return texScales.TryGetValue(Shader.PropertyToID(propertyName), out scale) ? scale : new Vector2(1f, 1f);
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { texOffsets[Shader.PropertyToID(propertyName)] = offset; }
		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 offset;
			return texOffsets.TryGetValue(Shader.PropertyToID(propertyName), out offset) ? offset : new Vector2(0f, 0f);
		}
	}
}
