/*
 * Message asking for removal of a game object by instance ID. It carries one int after the base
 * part, and both constructors add 4 to the size for it. Decode and Encode stop early if the base
 * part fails.
 */
using UnityEngine;

namespace RemoteBrain
{
	namespace Network
	{
		namespace NetMessages
		{
			public class NetRemoveGameObjectMessage : NetMessage
			{
				private int mInstanceID;
				public int InstanceID { get { return mInstanceID; } }

				// Used to create message.
				public NetRemoveGameObjectMessage() { mSize += 4; mNetAction = ENetAction.RemoveGameObject; }

				// Used to send message.
				public NetRemoveGameObjectMessage(int instanceID) 
				{
					mSize += 4;
					mNetAction = ENetAction.RemoveGameObject;

					mInstanceID = instanceID;
				}

				protected override bool Decode(byte[] bytes, ref int pos)
				{
					if( !base.Decode(bytes, ref pos) )
						return false;

					// Read at the same position Encode writes it, directly after the base part.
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
