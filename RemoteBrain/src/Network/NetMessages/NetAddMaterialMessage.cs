/*
 * Message that announces a material by instance ID, together with its material name and shader
 * name. The parameterless constructor makes an empty message that Decode fills. The other
 * constructor prepares one for sending and adds the payload to the base size. Encode and Decode
 * must keep the same field order: the int, then the material name, then the shader name.
 */
using UnityEngine;

namespace RemoteBrain
{
	namespace Network
	{
		namespace NetMessages
		{
			public class NetAddMaterialMessage : NetMessage
			{
				private int mInstanceID;
				private string mMaterialName;
				private string mShaderName;

				public int InstanceID { get { return mInstanceID; } }
				public string MaterialName { get { return mMaterialName; } }
				public string ShaderName { get { return mShaderName; } }

				// Create net message.
				public NetAddMaterialMessage() { mNetAction = ENetAction.AddMaterial; }

				// Send Net Message.
				public NetAddMaterialMessage(int instanceID, string materialName, string shaderName)
				{
					// Adds to the size the base constructor already set, covering the int and both
					// strings.
					mSize += 8 + StringSize(shaderName) + 4 + StringSize(materialName);

					mNetAction = ENetAction.AddMaterial;
					mInstanceID = instanceID;
					mMaterialName = materialName;
					mShaderName = shaderName;
				}

				protected override bool Decode(byte[] bytes, ref int pos)
				{
					// The base part is read first. If it fails, none of this message's fields are
					// read.
					if( !base.Decode(bytes, ref pos) )
						return false;

					mInstanceID = DecodeInt(bytes, ref pos);
					mMaterialName = DecodeString(bytes, ref pos);
					mShaderName = DecodeString(bytes, ref pos);

					return true;
				}

				public override bool Encode(byte[] bytes, ref int pos)
				{
					if( !base.Encode(bytes, ref pos) )
						return false;

					EncodeInt(bytes, ref pos, mInstanceID);
					EncodeString(bytes, ref pos, mMaterialName);
					EncodeString(bytes, ref pos, mShaderName);

					return true;
				}
			}
		}
	}
}
