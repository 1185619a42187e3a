/*
 * Listens for one TCP client on each address the local host name resolves to. If none of those
 * bind, it uses the first IPv4 address of the first wireless or Ethernet interface, and it
 * announces the bound endpoints over UDP multicast. Listen builds the announcement: a
 * four-character tag, a length field patched in at the end, then one length-prefixed UTF-8
 * "device:ip:port" string per listener. UpdateListener is called repeatedly while no client is
 * connected. It accepts the first pending client into the inherited socket, starts the handshake,
 * and resends the announcement at most every 2000 ms. DisconnectListener closes the client, every
 * listener and the multicast socket.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using RemoteBrain.Network;
using RemoteBrain.Network.NetMessages;
using System.IO;
using UnityEngine;

namespace RemoteBrain
{
	// Summary:
	//     Specialized RemoteBrain connection object designed to listen for incoming
	//     connection and to communicate with remote device on established connection
	public class ServerConnection : Connection
	{
		/// <summary>
		/// Minimum milliseconds between two announcements.
		/// </summary>
		private const long mMulticastDelta = 2000;
		private int mPort;
		private List<Socket> mListenSockets;
		private Socket mMulticastSocket;
		private byte[] mMulticastMessage;
		/// <summary>
		/// This starts at 0, so the first UpdateListener call announces immediately.
		/// </summary>
		private long mLastMulticast;

		public ServerConnection()
		{
		}

		public void Listen(int port)
		{
			mPort = port;

			byte[] bytes;
               
            string idStr;
            string deviceName;
            
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			// BinaryWriter writes each ASCII char as one UTF-8 byte, so the placeholder int after
			// them sits at offset 4.
			writer.Write('R');
			writer.Write('B');
			writer.Write('M');
			writer.Write('C');
			writer.Write(0);//this is message size, we need to calculate and write it at the end

			mListenSockets = new List<Socket>();
			try
			{
				IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());

				if (hostEntry != null)
				{
					if (hostEntry.AddressList != null)
					{
						if (hostEntry.AddressList.Length > 0)
						{
							foreach (IPAddress ipAddress in hostEntry.AddressList)
							{
								if (AddSocketListener(ipAddress, port) == true)
								{
									// Falls back to the device model when the device name is empty
									// or reported as unknown.
									if (string.IsNullOrEmpty(SystemInfo.deviceName) || SystemInfo.deviceName == "<unknown>")
										deviceName = SystemInfo.deviceModel;
									else
										deviceName = SystemInfo.deviceName;
									idStr = deviceName + ":" + ipAddress.ToString() + ":" + port.ToString();
									bytes = Encoding.UTF8.GetBytes(idStr);
									// Each entry is a 4-byte little-endian byte count followed by
									// the string bytes.
									writer.Write(bytes.Length);
									writer.Write(bytes);
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			// This is also reached when host name resolution throws, because that exception is
			// swallowed above.
			if (mListenSockets.Count <= 0)
			{
				IPAddress hostIp = GetHostIP();
				if (hostIp == null)
					return;

				if (AddSocketListener(hostIp, port) == true)
				{
					idStr = SystemInfo.deviceName + ":" + hostIp.ToString() + ":" + port.ToString();
					bytes = Encoding.UTF8.GetBytes(idStr);
					writer.Write(bytes.Length);
					writer.Write(bytes);
				}
			}

			// With no listener, no multicast socket is created and mMulticastMessage stays null,
			// so UpdateListener never announces.
			if (mListenSockets.Count <= 0)
				return;

			if (CreateMulticastSocket() == true)
			{
				writer.Flush();
				writer.Close();
				
				mMulticastMessage = stream.ToArray();
				//write message size
				Buffer.BlockCopy(BitConverter.GetBytes(mMulticastMessage.Length), 0, mMulticastMessage, 4, 4);
			}
		}

		public void UpdateListener()
		{
			// Starts listening on the stored port when Listen has not run yet. The next call then
			// proceeds to accepting.
			if( mListenSockets == null )
			{
				Listen(mPort);
				return;
			}

			//accept connections
			if (mSocket == null || mSocket.Connected == false)
			{
                //use tcp version
				foreach (Socket socket in mListenSockets)
				{
					// A listening socket that polls readable has a pending connection, so Accept
					// returns without blocking. Only the first such client is taken.
					if (socket.Poll(0, SelectMode.SelectRead) == true)
					{
						mSocket = socket.Accept();

						if (mSocket != null)
						{
							Debug.Log("<color=#6E4299ff><RemoteBrain></color> connected to: " + mSocket.RemoteEndPoint.ToString());
							ConnectionEstablished();
							break;
						}
					}
				}
			}

			//multicast information
			long currentTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
			// Example: last announcement at 10,000 ms and now 12,001 gives 12,000 < 12,001, so the
			// message is sent.
			if (mLastMulticast + mMulticastDelta < currentTime)
			{
				if( mMulticastSocket != null && mMulticastMessage != null )
					mMulticastSocket.Send(mMulticastMessage, mMulticastMessage.Length, SocketFlags.None);
				mLastMulticast = currentTime;
			}
		}

		public void DisconnectListener()
		{
			// The client is dropped first, then every listener and the multicast socket are
			// closed.
			Disconnect();
			//close socket connections
			if (mListenSockets != null)
			{
				foreach (Socket socket in mListenSockets)
				{
					socket.Close();
				}
			}
			if (mMulticastSocket != null)
				mMulticastSocket.Close();
		}

		// Summary:
		//     Update end decode/encode messages based on the state of connection
		//
		// Returns:
		//     true when connection and communication successfull, false when connection should
		//     be terminated
		public new bool Update()
		{
			// This hides rather than overrides the base method and just forwards to it, so calls
			// through either type behave the same.
			return base.Update();
		}

		private IPAddress GetHostIP()
		{
			foreach (System.Net.NetworkInformation.NetworkInterface ni in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
			{
				if (ni.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211 ||		//wirless
					ni.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet)				//ethernet
				{
					foreach (System.Net.NetworkInformation.UnicastIPAddressInformation ip in ni.GetIPProperties().UnicastAddresses)
					{
						if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
						{
							return ip.Address;
						}
					}
				}
			}

			return null;
		}

		private bool AddSocketListener(IPAddress ipAddress, int port)
        {
			bool success;
			Socket socket = null;
            try
            {
                socket = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				IPEndPoint localEndPoint = new IPEndPoint(ipAddress, port);
				socket.Bind(localEndPoint);
				// A backlog of 1 holds at most one pending connection while another is not yet
				// accepted.
				socket.Listen(1);
				Debug.Log("<color=#6E4299ff><RemoteBrain></color> Listening on: " + ipAddress.ToString() + " port: " + port);
				// The socket is kept only after Bind and Listen both succeed. Otherwise it is
				// closed and false is returned.
				mListenSockets.Add(socket);
				success = true;
            }
            catch (Exception)
            {
				if (socket != null)
					socket.Close();
				success = false;
            }

			return success;
        }

		private bool CreateMulticastSocket()
		{
			try
			{
				IPAddress groupIP = IPAddress.Parse(NetworkPort.MulticastAddress);
				mMulticastSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				mMulticastSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(groupIP));
				// A TTL of 1 keeps the announcements on the local subnet, since routers do not
				// forward them.
				mMulticastSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 1);
				IPEndPoint groupEndPoint = new IPEndPoint(groupIP, NetworkPort.MulticastPort);
				mMulticastSocket.Connect(groupEndPoint);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		protected override void RemoteConnectionClosed()
		{
			//always close conectionh
            Debug.Log("<color=#6E4299ff><RemoteBrain></color> Connection closed by the client");
			// Unlike the base method, this leaves the status at the Disconnected value set by
			// Disconnect, not ClosedByRemoteEnd.
			Disconnect();
		}
	}
}
