using System;
using System.Net.Sockets;
using RemoteBrain.Network;
using RemoteBrain.Network.NetMessages;

namespace RemoteBrain
{
	// Summary:
	//     Object that handles messages and network communication for game instance where RemoteBrainServer component is attached to.
	//     There is no reason to create objects of this type manually, it is instantialized and used by RemoteBrainServer  component.
	public class NetworkManagerServer : NetworkManager
	{
		private ServerConnection mServerConnection;

		public bool Connected
		{
			get { return mServerConnection != null && mServerConnection.Connected && mServerConnection.HandshakeComplete; }
		}

		public NetworkManagerServer()
		{
		}

		// Summary:
		//     Start listening on port for connection
		//
		// Parameters:
		//   port:
		//     The port where to listen for incoming connections
		public void Listen(int port)
		{
			if (mServerConnection != null)
			{
				mServerConnection.Disconnect();
				mServerConnection = null;
			}
			mServerConnection = new ServerConnection();
			mServerConnection.Listen(port);
		}

		// Summary:
		//     Disconnect connection if one is established end stop listening for incomming
		//     currections
		public void Close()
		{
			if (mServerConnection != null)
			{
				mServerConnection.DisconnectListener();
				mServerConnection = null;
			}
		}

		// Summary:
		//     called once per frame, handles establishing connection, receiving and sending data
		public void Update()
		{
			UpdateConnection();
		}

		// Summary:
		//     Main state machine function that handles starting listening, accept connection
		//     ,sending and receiving data from remote host
		protected void UpdateConnection()
		{
			if (mServerConnection != null)
			{
				if (mServerConnection.Connected == true)
				{
					//send/receive data
					mServerConnection.EncodeOutgoing(mOutgoingMessages);
					bool updateResult = mServerConnection.Update();
					if (updateResult == false)
					{
						mServerConnection.Disconnect();
					}
					else
					{
						mServerConnection.DecodeIncoming(mIncomingMessages);
					}
				}
				else
				{
					mServerConnection.UpdateListener();
					if (mServerConnection.Connected == true)
					{
						//client connected, clear all messages
						mIncomingMessages.Clear();
						mOutgoingMessages.Clear();
					}
				}
			}
		}
	}
}
