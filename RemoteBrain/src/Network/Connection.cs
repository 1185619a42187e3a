/*
 * Abstract base for one TCP peer, using fixed 32768-byte incoming and outgoing buffers.
 * ConnectionEstablished resets the buffers and queues a handshake. Update then sends whatever is
 * buffered and reads what has arrived. Until the handshake completes, Update looks for a handshake
 * message at the start of the incoming buffer. EncodeOutgoing moves queued messages into the
 * outgoing buffer and adds a keep-alive after 12500 ms of silence. DecodeIncoming takes complete
 * messages out, drops keep-alives and shifts partial data to the front. Update returns false once
 * nothing has arrived for 25000 ms.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using RemoteBrain.Network.NetMessages;
using UnityEngine;

namespace RemoteBrain.Network
{
	// Summary:
	//     Base connection object, keeps socket and buffers and handles handshake,
	//     sending and receiving data
	public abstract class Connection
	{
		public enum EConnectionStatus
		{
			Connected = 1,
			ClosedByRemoteEnd = 2,
			Disconnected = 4
		}

		/// <summary>
		/// Milliseconds without received bytes before Update returns false. This is twice the 12500
		/// ms keep-alive interval in EncodeOutgoing, so a peer sending keep-alives at that rate
		/// stays under it.
		/// </summary>
		private const long mMaxTimeNoCom = 25000;
		/// <summary>
		/// Capacity of each buffer. A message whose Size exceeds it is logged and removed in
		/// EncodeOutgoing, never encoded.
		/// </summary>
		private static readonly int mBufferSize = 32768;

		protected EConnectionStatus mConnectionStatus;
		private bool mHandshakeComplete;
		protected Socket mSocket;
		private byte[] mIncomingBuffer;
		/// <summary>
		/// Count of valid bytes at the front of mIncomingBuffer. It is also the offset where the
		/// next Receive writes.
		/// </summary>
		private int mIncomingBufferPos;
		private byte[] mOutgoingBuffer;
		private int mOutgoingBufferPos;
		/// <summary>
		/// Both timestamps are milliseconds derived from UtcNow ticks. Only differences between
		/// them are used.
		/// </summary>
		private long mLastArrivedComTime;
		private long mLastSentComTime;

		public EConnectionStatus ConnectionStatus { get { return mConnectionStatus; } }
		public bool Connected { get { return mSocket != null && mSocket.Connected; } }
		public bool HandshakeComplete { get { return mHandshakeComplete; } }

		public Connection()
		{
			mConnectionStatus = EConnectionStatus.Disconnected;
			mSocket = null;
			mHandshakeComplete = false;
			mIncomingBuffer = new byte[mBufferSize];
			mIncomingBufferPos = 0;
			mOutgoingBuffer = new byte[mBufferSize];
			mOutgoingBufferPos = 0;
		}

		public virtual int Connect()
		{
			mConnectionStatus = EConnectionStatus.Disconnected;
			return 0;
		}

		// Summary:
		//     called when socket connection is established, resets buffers and sends handshake
		public void ConnectionEstablished()
		{
			// For example, ticks / 10000 turns 100-nanosecond ticks into milliseconds. Both timers
			// start now, so the timeout counts from the moment of connection.
			mLastArrivedComTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
			mLastSentComTime = mLastArrivedComTime;
			mIncomingBufferPos = 0;
			mOutgoingBufferPos = 0;
			// The handshake only goes into the outgoing buffer here. The next Update's SendData
			// puts it on the wire.
			SendHandshake();
			mConnectionStatus = EConnectionStatus.Connected;
		}

		public void Disconnect()
		{
			if (mSocket != null && mSocket.Connected)
			{
				try
				{
					mSocket.Shutdown(SocketShutdown.Both);
					mSocket.Close();
				}
				catch (Exception)
				{
				}
			}
			// The socket is closed even when it no longer reports Connected, for instance after
			// the remote end has closed.
			if (mSocket != null)
				mSocket.Close();
			mSocket = null;
			mConnectionStatus = EConnectionStatus.Disconnected;
			mHandshakeComplete = false;
		}

		// Summary:
		//     sends and receives data, handles handshake
		//
		// Returns:
		//     false when nothing arrived from remote host for too long, true otherwise
		public bool Update()
		{
			if (Connected)
			{
				SendData();
				// SendData and ReciveData can call Disconnect, which nulls mSocket, so Connected
				// is checked again before each following step.
				if (Connected)
				{
					ReciveData();
				}
				if (Connected)
				{
					if (mHandshakeComplete == false)
					{
						HandleHandshake();
					}
					long currentTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
					// Example: last arrival at 1,000,000 ms and now 1,025,001 gives 25001 > 25000,
					// so the result is false.
					if (currentTime - mLastArrivedComTime > mMaxTimeNoCom)
					{
						return false;
					}
				}
			}
			else
			{
				mHandshakeComplete = false;
			}
			return true;
		}

		public bool DecodeIncoming(List<NetMessage> incomingMessages)
		{
			// Nothing is decoded until at least NetMessage.BaseSize bytes are buffered.
			if (mIncomingBufferPos >= NetMessage.BaseSize)
			{
				int position = 0;
				while (position < mIncomingBufferPos)
				{
					// A null result stops the loop. The bytes from position onward stay buffered
					// for a later call.
					NetMessage message = NetMessage.DecodeMessage(mIncomingBuffer, ref position, mIncomingBufferPos - position);
					if (message == null)
						break;

					//keep alive messages are not passed further
					if (message.GetType() != typeof(NetKeepAliveMessage))
					{
						incomingMessages.Add(message);
					}
				}
				if (mIncomingBufferPos > position)
				{
					// Example: with 100 bytes buffered and 60 consumed, the last 40 bytes move to
					// index 0 and the position becomes 40.
					Buffer.BlockCopy(mIncomingBuffer, position, mIncomingBuffer, 0, mIncomingBufferPos - position);
					mIncomingBufferPos -= position;
				}
				else
				{
					mIncomingBufferPos = 0;
				}
			}
			return true;
		}

		public bool EncodeOutgoing(List<NetMessage> outgoingMessages)
		{
			if (outgoingMessages.Count == 0)
			{
				long currentTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
				// A keep-alive is added only when nothing else is queued and no bytes were sent in
				// the last 12500 ms.
				if (currentTime - mLastSentComTime > 12500)
				{
					outgoingMessages.Add(new NetKeepAliveMessage());
				}
			}

			if (outgoingMessages.Count > 0)
			{
				while (outgoingMessages.Count > 0)
				{
					NetMessage message = outgoingMessages[0];
					if (message.Size > mBufferSize)
					{
						Debug.Log("<color=#6E4299ff><RemoteBrain></color> Error: Message: " + message.GetType().ToString() + " size: " + message.Size + " too big for outgoing buffer (" + mBufferSize + ") - please mail to support@vendor.example");
					}
					else if (message.Encode(mOutgoingBuffer, ref mOutgoingBufferPos) == false)
					{
						break;
					}
					outgoingMessages.RemoveAt(0);
				}
			}
			return true;
		}

		private void SendHandshake()
		{
			NetMessage message = new NetHandshakeMessage(1, 0);
			message.Encode(mOutgoingBuffer, ref mOutgoingBufferPos);
		}

		private void HandleHandshake()
		{
			int position = 0;
			// Decoding starts at offset 0 only. If the first buffered message is not a handshake,
			// nothing is consumed and the check repeats on the next Update.
			NetMessage message = NetMessage.DecodeMessage(mIncomingBuffer, ref position, mIncomingBufferPos - position);
			if (message != null && message.GetType() == typeof(NetHandshakeMessage))
			{
				mHandshakeComplete = true;
				mConnectionStatus = EConnectionStatus.Connected;
				if (mIncomingBufferPos > position)
				{
					Buffer.BlockCopy(mIncomingBuffer, position, mIncomingBuffer, 0, mIncomingBufferPos - position);
					mIncomingBufferPos -= position;
					return;
				}
				mIncomingBufferPos = 0;
			}
		}

		private bool SendData()
		{
			int totalSent = 0;
			if (mOutgoingBufferPos > 0)
			{
				try
				{
					// A zero timeout makes Poll a non-blocking check, so Update never waits on the
					// socket.
					if (mSocket.Poll(0, SelectMode.SelectWrite) == true)
					{
						int sent = mSocket.Send(mOutgoingBuffer, mOutgoingBufferPos, SocketFlags.None);
						if (sent > 0)
						{
							totalSent += sent;
							mLastSentComTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
							if (mOutgoingBufferPos > sent)
							{
								// This handles a partial send. For example, with 500 bytes
								// buffered and 300 sent, the remaining 200 move to the front.
								Buffer.BlockCopy(mOutgoingBuffer, sent, mOutgoingBuffer, 0, mOutgoingBufferPos - sent);
								mOutgoingBufferPos -= sent;
							}
							else
							{
								mOutgoingBufferPos = 0;
							}
						}
					}
				}
				catch (ArgumentNullException)
				{
					Disconnect();
				}
				catch (SocketException)
				{
					Disconnect();
				}
				catch (Exception)
				{
					Disconnect();
				}
			}
			return totalSent > 0;
		}

		private bool ReciveData()
		{
			int received = -1;
			try
			{
				// Nothing is read while the buffer is full. Space frees up only once
				// DecodeIncoming or HandleHandshake consumes bytes.
				if (mIncomingBufferPos < mIncomingBuffer.Length && mSocket.Poll(0, SelectMode.SelectRead) == true)
				{
					received = mSocket.Receive(mIncomingBuffer, mIncomingBufferPos, mIncomingBuffer.Length - mIncomingBufferPos, SocketFlags.None);
					if (received > 0)
					{
						mIncomingBufferPos += received;
						mLastArrivedComTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
					}
					else
					{
						// Readable with zero bytes received means the peer closed its side.
						RemoteConnectionClosed();
					}
				}
				else
				{
					received = 0;
				}
			}
			catch (SocketException)
			{
				Disconnect();
			}
			catch (ArgumentNullException)
			{
			}
			catch (ObjectDisposedException)
			{
				Disconnect();
			}
			catch (Exception)
			{
			}
			return received > 0;
		}

		protected virtual void RemoteConnectionClosed()
		{
			Debug.Log("<color=#6E4299ff><RemoteBrain></color> Connection closed by the server");
			Disconnect();
			// This is set after Disconnect because Disconnect overwrites the status with
			// Disconnected.
			mConnectionStatus = EConnectionStatus.ClosedByRemoteEnd;
		}
	}
}
