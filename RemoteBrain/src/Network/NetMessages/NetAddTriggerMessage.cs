/*
 * Announces a named trigger with an integer id: the payload is a length-prefixed UTF-8 name
 * followed by one int, and Encode and Decode keep that order.
 */
using UnityEngine;

namespace RemoteBrain.Network.NetMessages
{
    public class NetAddTriggerMessage : NetMessage
    {
        public string name
        {
            get { return mName; }
        }

        public int id
        {
            get { return mID; }
        }

        private string mName;
        private int mID;

        /// <summary>
        /// Decoding starts from this instance; Size holds only the header until Decode reads the
        /// real value.
        /// </summary>
        public NetAddTriggerMessage()
        {
            mNetAction = NetMessage.ENetAction.AddTrigger;
        }
        
        /// <summary>
        /// Example: the name "door" is 4 UTF-8 bytes, so the payload is 4 + 4 + 4 = 12 and Size is
        /// 20 with the header.
        /// </summary>
        public NetAddTriggerMessage(string name, int id)
        {
            // name: int length | 4 bytes + string bytes
            // id: int | 4 bytes
            mSize += 4 + StringSize(name) + 4;

            mNetAction = NetMessage.ENetAction.AddTrigger;
            mName = name;
            mID = id;
        }
        
        protected override bool Decode(byte[] bytes, ref int pos)
        {
            if(base.Decode(bytes, ref pos) == false)
            {
                return false;
            }

            mName = DecodeString(bytes, ref pos);
            mID = DecodeInt(bytes, ref pos);
            return true;
        }

        public override bool Encode(byte[] bytes, ref int pos)
        {
            if(base.Encode(bytes, ref pos) == false)
            {
                return false;
            }

            EncodeString(bytes, ref pos, mName);
            EncodeInt(bytes, ref pos, mID);
            return true;
        }
    }
}
