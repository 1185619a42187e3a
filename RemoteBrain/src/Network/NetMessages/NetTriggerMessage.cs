/*
 * Message that fires a trigger identified by an int ID. The send constructor sets the ID and adds
 * its 4 bytes. The receive constructor leaves the ID for Decode. Both directions process the base
 * part first.
 */
using UnityEngine;

namespace RemoteBrain
{
	namespace Network
	{
		namespace NetMessages
		{
			public class NetTriggerMessage : NetMessage
			{
				private int mID;
				public int id { get { return mID; } }

				// Used to create message.
				public NetTriggerMessage() { mNetAction = ENetAction.Trigger; }

				// Used to send message.
				public NetTriggerMessage(int id)
				{
					mSize += 4;
					mNetAction = ENetAction.Trigger;

					mID = id;
				}

				protected override bool Decode(byte[] bytes, ref int pos)
				{
					if( !base.Decode(bytes, ref pos) )
						return false;

					mID = DecodeInt(bytes, ref pos);
					
					return true;
				}
				
				public override bool Encode(byte[] bytes, ref int pos)
				{
					if( !base.Encode(bytes, ref pos) )
						return false;
					
					// The only payload, so the order matches Decode trivially.
					EncodeInt(bytes, ref pos, mID);
					
					return true;
				}
			}
		}
	}
}
