/*
 * A header-only message: 8 bytes of size and action, with no payload.
 */
using UnityEngine;

namespace RemoteBrain.Network.NetMessages
{
    public class NetKeepAliveMessage : NetMessage
    {
        public NetKeepAliveMessage()
        {
            mNetAction = NetMessage.ENetAction.KeepAlive;
        }
    }
}
