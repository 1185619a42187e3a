/*
 * Keeps a Unity Material in step with a copy on the other side of the link, both its shader name
 * and each of its shader property values. The material is held through a WeakReference. Init
 * records the material's identity and shader name, then CheckShaderCache asks ShaderManager for
 * that shader's property list and builds one MaterialProperty per entry. Each Sync call then takes
 * one of three branches: it handles a shader change, or it exchanges property values with the
 * material, or it retries the cache. Values flagged dirty are written onto the material, and clean
 * ones are read back from it. The Dirty flags gathered here are reset by Clear.
 */
using System;

using UnityEngine;

namespace RemoteBrain
{
	public class MaterialHolder : Holder
	{
		/// <summary>
		/// Set only by the ShaderName setter. HandleShaderNameChange and Clear reset it.
		/// </summary>
		protected bool mShaderNameDirty;
		protected string mShaderName;
		/// <summary>
		/// Set when UpdateMaterialPropertys builds a new array, and reset only by Clear. While it
		/// is set, SyncParameters stores every clean value it reads, even when that value has not
		/// changed.
		/// </summary>
		protected bool mMaterialPropertysChanged;
		/// <summary>
		/// Null until the shader's property list is known. Setting ShaderName sets it back to null,
		/// because the properties belong to the old shader.
		/// </summary>
		protected MaterialProperty[] mMaterialPropertys;

		#region Getters and Setters

		/// <summary>
		/// A null property array counts as clean. The loop goes through every property even after
		/// it finds one that is dirty.
		/// </summary>
		public override bool Dirty
		{
			get
			{ 
				if( base.Dirty || mShaderNameDirty )
					return true;

				bool propsDirty = false;
				
				if( mMaterialPropertys != null )
				{
					for( int i = 0; i < mMaterialPropertys.Length; ++i )
					{
						if( mMaterialPropertys[i].Dirty )
						{
							propsDirty = true;
						}
					}
				}

				return propsDirty;
			}
		}
		
		public Material material { 
			get 
			{
				return mRef.Target as Material; 
			}
		}
		
		public bool ShaderNameDirty { get { return mShaderNameDirty; } }
		
		/// <summary>
		/// The setter marks the name dirty and drops the property array. A later Sync then rebuilds
		/// the array through CheckShaderCache.
		/// </summary>
		public string ShaderName { 
			get
			{
				return mShaderName;
			}
			set
			{
				mShaderName = value;
				mShaderNameDirty = true;

				mMaterialPropertys = null;
			}
		}

		public MaterialProperty[] MaterialPropertys { get { return mMaterialPropertys; } }
		/// <summary>
		/// Local holders are ready as soon as the array exists. Remote holders also need every
		/// property to have received a value at least once. For example, a remote holder with three
		/// properties, two of them set, is not ready.
		/// </summary>
		public bool PropertysReady {
			get {
				bool ready = false;

				if( mMaterialPropertys != null )
				{
					ready = true;

					if( mHolderType == EHolderType.Remote )
					{
						for( int i = 0; i < mMaterialPropertys.Length; ++i )
						{
							if( !mMaterialPropertys[i].UpdatedOnce )
							{
								ready = false;
								break;
							}
						}
					}
				}
				
				return ready;
			}
		}

		#endregion
		
		// Holder type can only be local.
		public MaterialHolder(Material material)
		{
			mObjectType = EObjectType.MaterialObject;
			
			// trackResurrection false, so the holder does not keep the material alive. Because the
			// local is typed Material, the null checks in the methods use Unity's equality, which
			// also treats a destroyed material as null.
			mRef = new WeakReference(material, false);
		}

		/// <summary>
		/// Returns false and clears state when the material is gone. Otherwise it returns true even
		/// if the shader cache had no properties yet.
		/// </summary>
		public virtual bool Init()
		{
			Material material = mRef.Target as Material;
			if( material == null )
			{
				Clear();
				return false;
			}

			mName = material.name;
			mInstanceID = material.GetInstanceID();

			mShaderName = material.shader.name;
			CheckShaderCache();

			return true;
		}

		/// <summary>
		/// Runs at most one branch per call, in priority order. If properties exist but a remote
		/// holder is not ready yet, nothing happens on this call. It returns false only when the
		/// material is gone.
		/// </summary>
		public virtual bool Sync()
		{
			Material material = mRef.Target as Material;
			if( material == null )
			{
				return false;
			}

			if( ShaderNameChanged(material) )
			{
				HandleShaderNameChange(material);
			}
			else if( mMaterialPropertys != null && PropertysReady )
			{
				SyncParameters(material);
			}
			else if( mMaterialPropertys == null )
			{
				CheckShaderCache();
			}

			return true;
		}

		/// <summary>
		/// The property dirty flags are reset only when PropertysReady is true. Stored values and
		/// UpdatedOnce are kept.
		/// </summary>
		public override void Clear()
		{
			base.Clear();

			mShaderNameDirty = false;
			mMaterialPropertysChanged = false;
			
			if( PropertysReady )
			{
				for( int i = 0; i < mMaterialPropertys.Length; ++i )
				{
					mMaterialPropertys[i].Clear();
				}
			}
		}

		public override void Destroy()
		{

		}

		/// <summary>
		/// Builds a fresh array with null values and UpdatedOnce false. Unlike
		/// UpdateMaterialPropertys, it does not set mMaterialPropertysChanged.
		/// </summary>
		public void ShaderUpdated(Shader shader, ShaderHolder.ShaderProperty[] shaderPropertys)
		{
			Material mat = mRef.Target as Material;
			if( mat != null )
			{
				mat.shader = shader;

				mMaterialPropertys = new MaterialProperty[shaderPropertys.Length];
				for( int i = 0; i < shaderPropertys.Length; ++i )
				{
					mMaterialPropertys[i] = new MaterialProperty(shaderPropertys[i].Name, shaderPropertys[i].Type, shaderPropertys[i].Range);
				}
			}
		}
		
		protected virtual bool ShaderNameChanged(Material mat)
		{
			return mShaderName != mat.shader.name;
		}
		
		/// <summary>
		/// If the name was dirty, the change was made through ShaderName and the material now shows
		/// it, so the name is taken silently. Otherwise the material changed by itself, and the new
		/// name goes through the setter.
		/// </summary>
		protected virtual void HandleShaderNameChange(Material mat)
		{
			if( mShaderNameDirty )
			{
				// Update ShaderName without triggering dirty.
				mShaderName = mat.shader.name;
				
				// Reset flag. Has been updated locally.
				mShaderNameDirty = false;
			}
			else
			{
				// Updated remote, sync to local Object.
				ShaderName = mat.shader.name;

				// Unity already handled this.
				mMaterialPropertys = null;
				
				// Updated locally, sync to remote Object.
				mShaderNameDirty = true;
			}
		}

		/// <summary>
		/// A dirty property is written to the material and then cleared. A clean one is read from
		/// the material, and storing that read value through Value marks it dirty again, so Dirty
		/// reports it.
		/// </summary>
		protected void SyncParameters(Material mat)
		{
			for( int i = 0; i < mMaterialPropertys.Length; ++i )
			{
				if( mMaterialPropertys[i].Dirty )
				{
					if( mMaterialPropertys[i].Type == ShaderHolder.ShaderPropType.Float )
					{
						// Each cast assumes Value holds a boxed value of exactly the type the
						// property's Type names. Otherwise unboxing throws InvalidCastException.
						float value = (float)mMaterialPropertys[i].Value;
						mat.SetFloat(mMaterialPropertys[i].PropTypeID, value);
					}
					else if( mMaterialPropertys[i].Type == ShaderHolder.ShaderPropType.Vector )
					{
						Vector4 value = (Vector4)mMaterialPropertys[i].Value;
						mat.SetVector(mMaterialPropertys[i].PropTypeID, value);
					}
					else if( mMaterialPropertys[i].Type == ShaderHolder.ShaderPropType.Color )
					{
						Color value = (Color)mMaterialPropertys[i].Value;
						mat.SetColor(mMaterialPropertys[i].PropTypeID, value);
					}
					else if( mMaterialPropertys[i].Type == ShaderHolder.ShaderPropType.TexEnv )
					{
						// For textures the value is a resource name, loaded through
						// Resources.Load.
						string tex = (string)mMaterialPropertys[i].Value;
						Texture texture = Resources.Load<Texture>(tex);
						// Locally, a name that loads nothing leaves the material's texture
						// unchanged, unless the name is empty.
						if( mHolderType == EHolderType.Local )
						{
							if( texture != null || tex == "" )
							{
								mat.SetTexture(mMaterialPropertys[i].PropTypeID, texture);
							}
						}
						else
						{
							// Remotely, a missing texture is replaced by a 1x1 placeholder
							// carrying the name. The read-back at 291 then reports the same name
							// instead of "".
							if( texture == null && !string.IsNullOrEmpty(tex) )
							{
								texture = new Texture2D(1, 1);
								texture.name = tex;
							}
							
							mat.SetTexture(mMaterialPropertys[i].PropTypeID, texture);
						}
					}
					else if( mMaterialPropertys[i].Type == ShaderHolder.ShaderPropType.TexScale )
					{
						Vector2 value = (Vector2)mMaterialPropertys[i].Value;
						// Scale and offset are set by property name, not by ID.
						mat.SetTextureScale(mMaterialPropertys[i].Name, value);
					}
					else if( mMaterialPropertys[i].Type == ShaderHolder.ShaderPropType.TexOffset )
					{
						Vector2 value = (Vector2)mMaterialPropertys[i].Value;
						mat.SetTextureOffset(mMaterialPropertys[i].Name, value);
					}
					
					mMaterialPropertys[i].Clear();
				}
				else
				{
					if( mMaterialPropertys[i].Type == ShaderHolder.ShaderPropType.Float )
					{
						float value = mat.GetFloat(mMaterialPropertys[i].PropTypeID);
						// A value is stored if the property was never set, if the array was
						// rebuilt, or if the material's value differs from the stored one.
						if( !mMaterialPropertys[i].UpdatedOnce || mMaterialPropertysChanged || (float)mMaterialPropertys[i].Value != value)
						{
							mMaterialPropertys[i].Value = value;
						}
					}
					else if( mMaterialPropertys[i].Type == ShaderHolder.ShaderPropType.Vector )
					{
						Vector4 value = mat.GetVector(mMaterialPropertys[i].PropTypeID);
						if( !mMaterialPropertys[i].UpdatedOnce || mMaterialPropertysChanged || (Vector4)mMaterialPropertys[i].Value != value)
						{
							mMaterialPropertys[i].Value = value;
						}
					}
					else if( mMaterialPropertys[i].Type == ShaderHolder.ShaderPropType.Color )
					{
						Color value = mat.GetColor(mMaterialPropertys[i].PropTypeID);
						if( !mMaterialPropertys[i].UpdatedOnce || mMaterialPropertysChanged || (Color)mMaterialPropertys[i].Value != value)
						{
							mMaterialPropertys[i].Value = value;
						}
					}
					else if( mMaterialPropertys[i].Type == ShaderHolder.ShaderPropType.TexEnv )
					{
						Texture tex = mat.GetTexture(mMaterialPropertys[i].PropTypeID);
						string value = (tex != null) ? tex.name : "";
						// On a remote holder, a material with no texture does not overwrite a
						// stored name. For example, with "Wood" stored and no texture, remote
						// keeps "Wood" while local stores "".
						if( !mMaterialPropertys[i].UpdatedOnce || mMaterialPropertysChanged || ((string)mMaterialPropertys[i].Value != value && (mHolderType == EHolderType.Local || value != "")))
						{
							mMaterialPropertys[i].Value = value;
						}
					}
					else if( mMaterialPropertys[i].Type == ShaderHolder.ShaderPropType.TexScale )
					{
						Vector2 value = mat.GetTextureScale(mMaterialPropertys[i].Name);
						if( !mMaterialPropertys[i].UpdatedOnce || mMaterialPropertysChanged || (Vector2)mMaterialPropertys[i].Value != value)
						{
							mMaterialPropertys[i].Value = value;
						}
					}
					else if( mMaterialPropertys[i].Type == ShaderHolder.ShaderPropType.TexOffset )
					{
						Vector2 value = mat.GetTextureOffset(mMaterialPropertys[i].Name);
						if( !mMaterialPropertys[i].UpdatedOnce || mMaterialPropertysChanged || (Vector2)mMaterialPropertys[i].Value != value)
						{
							mMaterialPropertys[i].Value = value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true only when the cached shader has a property list and the array has been
		/// rebuilt. If the shader is cached without properties, it assigns that shader to the
		/// material and returns false, so Sync keeps retrying.
		/// </summary>
		public bool CheckShaderCache()
		{
			ShaderHolder holder = ShaderManager.instance.FindShader(mShaderName);
			if( holder != null )
			{
				ShaderHolder.ShaderProperty[] shaderPropertys = holder.ShaderPropertys;
				if( shaderPropertys != null )
				{
					UpdateMaterialPropertys(shaderPropertys);
					return true;
				}
				else
				{
					Material mat = mRef.Target as Material;
					if( mat != null )
					{
						// Here for local, but should not be happening on remote.
						mat.shader = holder.Shader;
					}
				}
			}
			
			return false;
		}

		protected void UpdateMaterialPropertys(ShaderHolder.ShaderProperty[] shaderPropertys)
		{
			// The new properties start with null values, so the read-back pass fills each of them
			// before a remote holder counts as ready.
			MaterialProperty[] materialPropertys = new MaterialProperty[shaderPropertys.Length];
			for( int i = 0; i < shaderPropertys.Length; ++i )
			{
				ShaderHolder.ShaderProperty property = shaderPropertys[i];
				materialPropertys[i] = new MaterialProperty(property.Name, property.Type, property.Range);
			}
			mMaterialPropertys = materialPropertys;
			
			mMaterialPropertysChanged = true;
		}

		// Subclass of ShaderProperty that keeps track of when value has changed.
		public class MaterialProperty : ShaderHolder.ShaderProperty
		{
			private bool mDirty;
			private System.Object mValue;
			private bool mUpdatedOnce;

			public bool Dirty { get { return mDirty; } }
			/// <summary>
			/// Every assignment marks the property dirty, even when the value is equal to the old
			/// one.
			/// </summary>
			public System.Object Value { 
				get { return mValue; }
				set 
				{
					mValue = value;
					mDirty = true;
					mUpdatedOnce = true;
				}
			}
			public bool UpdatedOnce { get { return mUpdatedOnce; } }

			public MaterialProperty(string name, ShaderHolder.ShaderPropType type, System.Nullable<Vector2> range) : base (name, type, range)
			{
				mDirty = false;
				mValue = null;
				mUpdatedOnce = false;
			}

			/// <summary>
			/// Resets only the dirty flag. Value and UpdatedOnce stay.
			/// </summary>
			public void Clear()
			{
				mDirty = false;
			}
		}
	}
}
