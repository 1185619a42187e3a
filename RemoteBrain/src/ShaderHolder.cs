/*
 * Pairs a Unity Shader with its list of ShaderProperty descriptors. MaterialHolder finds one
 * through ShaderManager and builds a MaterialProperty for each descriptor. Each ShaderProperty
 * turns its name into Unity's int property ID once, at construction, so that later material Get
 * and Set calls can use the ID.
 */
using System;

using UnityEngine;
using RemoteBrain.Network.NetMessages;

namespace RemoteBrain
{
	public class ShaderHolder
	{
		// Used to customize material inspector field names.
		public class ShaderProperty
		{
			private string mName;
			private string mDescription;
			private int mPropTypeID;
			private ShaderPropType mType;
			private System.Nullable<Vector2> mRange;
			
			public string Name { get { return mName; } }
			public string Description { get { return mDescription; } }
			
			public int PropTypeID { get { return mPropTypeID; } }
			public ShaderPropType Type { get { return mType; } }
			public System.Nullable<Vector2> Range { get { return mRange; } }
			
			public ShaderProperty(string name, ShaderPropType type, System.Nullable<Vector2> range)
			{
				mName = name;
				
				// Shader.PropertyToID gives the same int for the same name, so properties built
				// from one name share an ID.
				mPropTypeID = Shader.PropertyToID(name);
				
				mType = type;
				
				mRange = range;
			}
		}

		/// <summary>
		/// With C# implicit numbering, TexScale is 5 and TexOffset is 6. The value 3 is not used.
		/// </summary>
		public enum ShaderPropType { Color = 0, Vector = 1, Float = 2, TexEnv = 4, TexScale, TexOffset };

		private ShaderProperty[] mShaderPropertys;
		private Shader mShader;
		
		public ShaderProperty[] ShaderPropertys { get { return mShaderPropertys; } }
		public Shader Shader { get { return mShader; } }

		public ShaderHolder(Shader shader, ShaderProperty[] shaderPropertys)
		{
			mShader = shader;

			mShaderPropertys = shaderPropertys;
		}

		/// <summary>
		/// Replaces both references. The array is stored as given, not copied, so callers that keep
		/// it share it with this holder.
		/// </summary>
		public void UpdateShader(Shader shader, ShaderProperty[] shaderPropertys)
		{
			mShader = shader;

			mShaderPropertys = shaderPropertys;
		}
	}
}
