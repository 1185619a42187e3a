/*
 * Carries a major and minor version pair as two ints after the header, 16 bytes in all, and Decode
 * and Encode handle them in the same order.
 */
using UnityEngine;

namespace RemoteBrain.Network.NetMessages
{
    public class NetHandshakeMessage : NetMessage
    {
        public int VersionMajor
        {
            get { return mVersionMajor; }
        }

        public int VersionMinor
        {
            get { return mVersionMinor; }
        }

        /// <summary>
        /// Both start at -1, so an instance made by the parameterless constructor reports -1 until
        /// Decode fills them.
        /// </summary>
        private int mVersionMajor = -1;
        private int mVersionMinor = -1;
        
        /// <summary>
        /// Used by NetMessage.DecodeMessage when the header's action is Handshake; Size stays 8
        /// until Decode runs.
        /// </summary>
        public NetHandshakeMessage()
        {
            mNetAction = NetMessage.ENetAction.Handshake;
        }

        public NetHandshakeMessage(int versionMajor, int versionMinor)
        {
            mSize += 4 + 4;
            mNetAction = NetMessage.ENetAction.Handshake;
            mVersionMajor = versionMajor;
            mVersionMinor = versionMinor;
        }
        
        protected override bool Decode(byte[] bytes, ref int pos)
        {
            if(base.Decode(bytes, ref pos) == false)
            {
                return false;
            }

            // Major is read before minor, matching Encode.
            mVersionMajor = DecodeInt(bytes, ref pos);
            mVersionMinor = DecodeInt(bytes, ref pos);
            return true;
        }

        public override bool Encode(byte[] bytes, ref int pos)
        {
            if(base.Encode(bytes, ref pos) == false)
            {
                return false;
            }

            EncodeInt(bytes, ref pos, mVersionMajor);
            EncodeInt(bytes, ref pos, mVersionMinor);
            return true;
        }
    }
}
