/*
 * Message asking for removal of a material by instance ID. Its payload is one int, and both
 * constructors add 4 to the size for it. Encode and Decode handle the base part first and stop if
 * it fails.
 */
using UnityEngine;

namespace RemoteBrain
{
	namespace Network
	{
		namespace NetMessages
		{
			public class NetRemoveMaterialMessage : NetMessage
			{
				private int mInstanceID;

				public int InstanceID { get { return mInstanceID; } }

				// Create net message.
				public NetRemoveMaterialMessage() { mSize += 4; mNetAction = ENetAction.RemoveMaterial; }

				// Send Net Message.
				public NetRemoveMaterialMessage(int instanceID)
				{
					mSize += 4;
					mNetAction = ENetAction.RemoveMaterial;
					mInstanceID = instanceID;
				}
				
				protected override bool Decode(byte[] bytes, ref int pos)
				{
					if( !base.Decode(bytes, ref pos) )
						return false;
					
					// The only field, so the byte layout is the base part followed by this int.
					mInstanceID = DecodeInt(bytes, ref pos);
					
					return true;
				}
				
				public override bool Encode(byte[] bytes, ref int pos)
				{
					if( !base.Encode(bytes, ref pos) )
						return false;
					
					EncodeInt(bytes, ref pos, mInstanceID);
					
					return true;
				}
			}
		}
	}
}
