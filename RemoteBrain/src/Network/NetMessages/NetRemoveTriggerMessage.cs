/*
 * Message that removes a trigger identified by an int ID. Only the send constructor adds the 4
 * bytes of that ID to the size. Decode and Encode handle the base part first and stop if it fails.
 */
using UnityEngine;

namespace RemoteBrain
{
	namespace Network
	{
		namespace NetMessages
		{
			public class NetRemoveTriggerMessage : NetMessage
			{
				private int mID;
				public int id { get { return mID; } }

				// Used to create message.
				public NetRemoveTriggerMessage() { mNetAction = ENetAction.RemoveTrigger; }

				// Used to send message.
				public NetRemoveTriggerMessage(int id) 
				{
					mSize += 4;
					mNetAction = ENetAction.RemoveTrigger;

					mID = id;
				}

				protected override bool Decode(byte[] bytes, ref int pos)
				{
					if( !base.Decode(bytes, ref pos) )
						return false;

					// Same position as Encode writes it, directly after the base part.
					mID = DecodeInt(bytes, ref pos);
					
					return true;
				}
				
				public override bool Encode(byte[] bytes, ref int pos)
				{
					if( !base.Encode(bytes, ref pos) )
						return false;
					
					EncodeInt(bytes, ref pos, mID);
					
					return true;
				}
			}
		}
	}
}
