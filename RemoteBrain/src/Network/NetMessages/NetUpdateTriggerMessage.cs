/*
 * Message that sets a trigger's name together with its int ID. The send constructor adds the
 * string size and an 8-byte figure to the base size. Encode and Decode keep the order name then
 * ID, and both handle the base part first, stopping if it fails.
 */
using UnityEngine;

namespace RemoteBrain
{
	namespace Network
	{
		namespace NetMessages
		{
			public class NetUpdateTriggerMessage : NetMessage
			{
				private string mName;
				private int mID;

				public string name { get { return mName; } }
				public int id { get { return mID; } }
				
				// Used to create message.
				public NetUpdateTriggerMessage() { mNetAction = ENetAction.UpdateTrigger; }

				// Used to send message.
				public NetUpdateTriggerMessage(string name, int id)
				{
					mSize += 8 + StringSize(name);

					mNetAction = ENetAction.UpdateTrigger;

					mName = name;
					mID = id;
				}

				protected override bool Decode(byte[] bytes, ref int pos)
				{
					if( !base.Decode(bytes, ref pos) )
						return false;

					// The name is read before the ID, mirroring Encode at 916.
					mName = DecodeString(bytes, ref pos);
					mID = DecodeInt(bytes, ref pos);
					
					return true;
				}
				
				public override bool Encode(byte[] bytes, ref int pos)
				{
					if( !base.Encode(bytes, ref pos) )
						return false;

					EncodeString(bytes, ref pos, mName);
					EncodeInt(bytes, ref pos, mID);
					
					return true;
				}
			}
		}
	}
}
