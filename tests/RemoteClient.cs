using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using RemoteBrain;
using RemoteBrain.Network.NetMessages;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The remote side of RemoteBrain, played with the library's own message classes over 127.0.0.1,
// against a game scene run by the engine stand-in's frame loop.
public sealed class RemoteClient : IDisposable
{
	readonly Socket socket;
	readonly byte[] buffer = new byte[1 << 20];
	int length;
	public readonly List<NetMessage> Received = new List<NetMessage>();

	public RemoteClient(int port)
	{
		socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		socket.Connect(new IPEndPoint(IPAddress.Loopback, port));
	}

	public void Pump()
	{
		while (socket.Available > 0)
			length += socket.Receive(buffer, length, buffer.Length - length, SocketFlags.None);
		int position = 0;
		NetMessage message;
		while ((message = NetMessage.DecodeMessage(buffer, ref position, length)) != null)
			Received.Add(message);
		Buffer.BlockCopy(buffer, position, buffer, 0, length - position);
		length -= position;
	}

	public void Send(NetMessage message)
	{
		byte[] bytes = new byte[message.Size];
		int position = 0;
		message.Encode(bytes, ref position);
		socket.Send(bytes, position, SocketFlags.None);
	}

	public IEnumerable<T> Of<T>() where T : NetMessage { return Received.OfType<T>(); }

	public void Dispose() { socket.Close(); }

	// The start menu as the program starts it, with its scene's server on the tests' own port; the announcement stays on this machine.
	public static int StartServerScene()
	{
		GameHarness.Start();
		return NetworkPort.RemoteBrainPort;
	}

	// Runs frames, reading what arrives, until the condition holds.
	public bool RunUntil(Func<bool> condition, int maxFrames = 400)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			UnityHost.Step();
			Thread.Sleep(2);
			Pump();
			if (condition()) return true;
		}
		return false;
	}

	public static RemoteClient Connected(int port)
	{
		RemoteClient client = new RemoteClient(port);
		Assert.True(client.RunUntil(() => client.Of<NetHandshakeMessage>().Any()));
		client.Send(new NetHandshakeMessage(1, 0));
		Assert.True(client.RunUntil(() => RemoteBrainServer.instance.Connected));
		return client;
	}
}
