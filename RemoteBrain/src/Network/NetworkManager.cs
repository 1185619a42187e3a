using System;
using System.Collections.Generic;
using System.Net;
using RemoteBrain.Network.NetMessages;

namespace RemoteBrain.Network
{
	// Summary:
	//     Main object track incoming and outgoing messages, takes care of connection
	public class NetworkManager
	{
		protected List<NetMessage> mIncomingMessages;
		protected List<NetMessage> mOutgoingMessages;

		public NetworkManager()
		{
			mIncomingMessages = new List<NetMessage>();
			mOutgoingMessages = new List<NetMessage>();
		}

		// Summary:
		//     Verify if the given host exist and is visible
		//
		// Parameters:
		//   hostAddress:
		//     host address to verify
		//
		// Returns:
		//     true when host address can be resolved. False otherwise
		public bool VerifyHost(string hostAddress, int port)
		{
			try
			{
				IPHostEntry he = Dns.GetHostEntry(hostAddress);
				if (he == null)
					return false;
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		// Summary:
		//     sends network management message. All other object should call this method to
		//     send there messages to remote host
		//
		// Parameters:
		//   newMessage:
		//     new message to add to outgoing queue
		//
		//   searchDuplicate:
		//     true/false if duplicate message should be serached before adding it to the queue.
		//     In case we searching duplicates and one is found the old message is replaced with
		//     the new message.
		public void SendMessage(NetMessage newMessage, bool searchDuplicate = false)
		{
			if (searchDuplicate == true)
			{
				bool found = false;
				for (int i = 0; i < mOutgoingMessages.Count; i++)
				{
					NetMessage oldMessage = mOutgoingMessages[i];
					if (oldMessage.GetType() == newMessage.GetType())
					{
						if (newMessage.GetType() == typeof(NetUpdateGameObjectMessage))
						{
							NetUpdateGameObjectMessage oldMessageGO = oldMessage as NetUpdateGameObjectMessage;
							NetUpdateGameObjectMessage newMessageGO = newMessage as NetUpdateGameObjectMessage;
							if (oldMessageGO == null || newMessageGO == null)
								continue;

							if (oldMessageGO.InstanceID != newMessageGO.InstanceID ||
								oldMessageGO.UpdateType != newMessageGO.UpdateType)
							{
								continue;
							}
							mOutgoingMessages[i] = newMessageGO;
							found = true;
							break;
						}
						else if (newMessage.GetType() == typeof(NetUpdateMaterialMessage))
						{
							NetUpdateMaterialMessage oldMessageMaterial = oldMessage as NetUpdateMaterialMessage;
							NetUpdateMaterialMessage newMessageMaterial = newMessage as NetUpdateMaterialMessage;
							if (oldMessageMaterial == null || newMessageMaterial == null)
								continue;
							
							if (oldMessageMaterial.InstanceID == newMessageMaterial.InstanceID &&
								oldMessageMaterial.ParameterIndex == newMessageMaterial.ParameterIndex)
							{
								mOutgoingMessages[i] = newMessageMaterial;
								found = true;
								break;
							}
						}
					}
				}
				if (found == false)
				{
					mOutgoingMessages.Add(newMessage);
				}
			}
			else
			{
				mOutgoingMessages.Add(newMessage);
			}
		}

		// Summary:
		//     Read messages send from reamote host to this one. Usually is polled once per
		//     frame
		//
		// Returns:
		//     NetMessage in case there are any incoming messages, null if there are no
		//     messages
		public NetMessage ReciveMessage()
		{
			if (mIncomingMessages.Count > 0)
			{
				NetMessage message = mIncomingMessages[0];
				mIncomingMessages.RemoveAt(0);
				return message;
			}

			return null;
		}
	}
}
