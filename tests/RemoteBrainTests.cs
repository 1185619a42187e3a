/*
 * Drives the RemoteBrain server end to end from a real TCP client on the loopback port. Each test
 * builds or finds scene objects, connects a RemoteClient, and runs frames with RunUntil until the
 * expected messages arrive or the scene shows what the client sent. The port comes from a field
 * initializer, so xUnit's fresh instance per test starts the game again, and Dispose resets the
 * host afterwards. All tests share one port and the static server instance, which is why the
 * assembly turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using RemoteBrain;
using RemoteBrain.Network.NetMessages;
using UnityEngine;
using Xunit;
using UpdateType = RemoteBrain.Network.NetMessages.NetMessage.ENetGameObjectUpdateType;
using ParameterType = RemoteBrain.Network.NetMessages.NetMessage.ENetMaterialParameterType;

public class RemoteBrainTests : IDisposable
{
	/// <summary>
	/// Evaluated for every test instance before its test body runs, so each test starts the server
	/// scene; the returned value is the port the server listens on.
	/// </summary>
	readonly int port = RemoteClient.StartServerScene();

	/// <summary>
	/// Runs after each test body, resetting the host before the next instance starts the scene
	/// again.
	/// </summary>
	public void Dispose() { UnityHost.Reset(); }

	/// <summary>
	/// Builds a named object with an empty mesh and a renderer whose material is named after the
	/// object plus Material, so tests can find its material messages by the CubeMaterial prefix.
	/// </summary>
	static GameObject Cube(string name, string shader)
	{
		GameObject cube = new GameObject(name);
		cube.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		cube.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find(shader)) { name = name + "Material" };
		return cube;
	}

	[Fact]
	public void ServerListensOnTheConfiguredPortAndSendsItsHandshakeFirst()
	{
		using (RemoteClient client = new RemoteClient(port))
		{
			// The server speaks first: its handshake is the first decoded message, arriving before
			// the client has sent anything.
			Assert.True(client.RunUntil(() => client.Received.Count > 0));
			Assert.IsType<NetHandshakeMessage>(client.Received[0]);
			// Connected stays false because this client never answers the handshake; the
			// RemoteClient.Connected helper is the one that answers.
			Assert.False(RemoteBrainServer.instance.Connected);
		}
	}

	[Fact]
	public void SceneIsMirroredToTheClientAndFollowsChanges()
	{
		GameObject cube = Cube("Cube", "Standard");
		cube.transform.position = new Vector3(1, 2, 3);
		cube.transform.parent = new GameObject("Stand").transform; // a parent made after its child
		// The mesh reference is kept to show below that mirroring leaves the filter's shared mesh
		// as the same object.
		Mesh mesh = cube.GetComponent<MeshFilter>().sharedMesh;
		SpriteRenderer sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
		sprite.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		using (RemoteClient client = RemoteClient.Connected(port))
		{
			// The cube arrives among the other objects of the started scene, so both the wait and
			// Single pick it out by name.
			Assert.True(client.RunUntil(() => client.Of<NetAddGameObjectMessage>().Any(m => m.Name == "Cube")));
			NetAddGameObjectMessage added = client.Of<NetAddGameObjectMessage>().Single(m => m.Name == "Cube");
			Assert.Same(mesh, cube.GetComponent<MeshFilter>().sharedMesh);
			Assert.Equal(cube.GetInstanceID(), added.InstanceID);
			Assert.Equal(new Vector3(1, 2, 3), added.Position);
			// A MeshRenderer is reported as the Mesh renderer kind, sent as its integer value.
			Assert.Equal((int)GameObjectHolder.ERenderer.Mesh, added.Renderer);
			// Materials come in their own messages, and the name is matched only by its prefix.
			Assert.True(client.RunUntil(() => client.Of<NetAddMaterialMessage>().Any(m => m.MaterialName.StartsWith("CubeMaterial") && m.ShaderName == "Standard")));

			cube.transform.position = new Vector3(4, 5, 6);
			cube.name = "Moved";
			// Position, name and active changes each come as a separate update keyed by instance
			// ID, with NewValue boxed as the matching type.
			Assert.True(client.RunUntil(() => client.Of<NetUpdateGameObjectMessage>().Any(m => m.InstanceID == added.InstanceID && m.UpdateType == UpdateType.Position && (Vector3)m.NewValue == new Vector3(4, 5, 6))));
			Assert.True(client.RunUntil(() => client.Of<NetUpdateGameObjectMessage>().Any(m => m.UpdateType == UpdateType.Name && (string)m.NewValue == "Moved")));
			cube.SetActive(false);
			Assert.True(client.RunUntil(() => client.Of<NetUpdateGameObjectMessage>().Any(m => m.UpdateType == UpdateType.Active && !(bool)m.NewValue)));
			sprite.sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
			// Swapping the sprite from a 4x4 to an 8x8 texture is expected to show up as a
			// BoundsMin update on the sprite's object, with x equal to 8.
			Assert.True(client.RunUntil(() => client.Of<NetUpdateGameObjectMessage>().Any(m => m.InstanceID == sprite.gameObject.GetInstanceID() && m.UpdateType == UpdateType.BoundsMin && ((Vector3)m.NewValue).x == 8)));
			// All the changes above produced updates only, so the cube was added exactly once.
			Assert.Single(client.Of<NetAddGameObjectMessage>(), m => m.InstanceID == added.InstanceID);

			// The material ID is read before anything is destroyed, because the removal check
			// below matches on it.
			int materialId = added.MaterialsInstanceID[0];
			UnityEngine.Object.Destroy(cube.GetComponent<Renderer>().sharedMaterial);
			UnityEngine.Object.Destroy(cube);
			// Both removals must arrive: one for the object and one for its destroyed material.
			Assert.True(client.RunUntil(() => client.Of<NetRemoveGameObjectMessage>().Any(m => m.InstanceID == added.InstanceID)
				&& client.Of<NetRemoveMaterialMessage>().Any(m => m.InstanceID == materialId)));
		}
	}

	[Fact]
	public void ClientEditsReachTheScene()
	{
		GameObject cube = Cube("Cube", "Standard");
		GameObject eye = new GameObject("Eye");
		Camera camera = eye.AddComponent<Camera>();
		using (RemoteClient client = RemoteClient.Connected(port))
		{
			// Both objects must be mirrored first, so the server knows the IDs that the edits
			// refer to.
			Assert.True(client.RunUntil(() => client.Of<NetAddGameObjectMessage>().Count(m => m.Name == "Cube" || m.Name == "Eye") == 2));
			int id = cube.GetInstanceID();
			// Seven edits are sent back to back without waiting, and every one of them must be
			// applied before the combined condition below holds.
			client.Send(new NetUpdateGameObjectMessage(id, UpdateType.Name, "Edited"));
			client.Send(new NetUpdateGameObjectMessage(id, UpdateType.Position, new Vector3(7, 8, 9)));
			client.Send(new NetUpdateGameObjectMessage(id, UpdateType.Scale, new Vector3(2, 2, 2)));
			client.Send(new NetUpdateGameObjectMessage(id, UpdateType.Rotation, new Vector3(0, 0, 90)));
			// Setting the renderer kind to None is expected to take the MeshRenderer off the
			// object.
			client.Send(new NetUpdateGameObjectMessage(id, UpdateType.RendererType, (int)GameObjectHolder.ERenderer.None));
			client.Send(new NetUpdateGameObjectMessage(eye.GetInstanceID(), UpdateType.Far, 123f));
			client.Send(new NetUpdateGameObjectMessage(eye.GetInstanceID(), UpdateType.CameraType, (int)GameObjectHolder.ECamera.Orthograpic));
			// Position and rotation are checked only after this wait; rotation is compared to
			// three decimal places because Euler angles are read back from a quaternion.
			Assert.True(client.RunUntil(() => cube.name == "Edited" && cube.transform.localScale == new Vector3(2, 2, 2)
				&& cube.GetComponent<MeshRenderer>() == null && camera.farClipPlane == 123f && camera.orthographic));
			Assert.Equal(new Vector3(7, 8, 9), cube.transform.localPosition);
			Assert.Equal(90f, cube.transform.localEulerAngles.z, 3);
			// Deactivation is sent last and on its own, then checked through activeSelf.
			client.Send(new NetUpdateGameObjectMessage(id, UpdateType.Active, false));
			Assert.True(client.RunUntil(() => !cube.activeSelf));
		}
	}

	[Fact]
	public void MaterialPropertiesAreSentAndSetFromTheClient()
	{
		GameObject cube = Cube("Cube", "Custom/Tile");
		// This glow value is what the server should report once the client names the shader's
		// parameters.
		cube.GetComponent<Renderer>().sharedMaterial.SetFloat("_Glow", 0.25f);
		using (RemoteClient client = RemoteClient.Connected(port))
		{
			Assert.True(client.RunUntil(() => client.Of<NetAddMaterialMessage>().Any(m => m.MaterialName.StartsWith("CubeMaterial"))));
			Material material = cube.GetComponent<Renderer>().sharedMaterial;
			int materialId = client.Of<NetAddMaterialMessage>().Single(m => m.MaterialName.StartsWith("CubeMaterial")).InstanceID;
			// Naming two parameters of Custom/Tile makes the server answer with one update per
			// parameter for the material using that shader. That gives two messages, and index 0,
			// the first name sent, carries _Glow's 0.25.
			client.Send(new NetAddShaderParametersMessage("Custom/Tile", new[] { "_Glow", "_Color" }, new[] { ParameterType.Float, ParameterType.Color }));
			Assert.True(client.RunUntil(() => client.Of<NetUpdateMaterialMessage>().Count(m => m.InstanceID == materialId) == 2));
			Assert.Equal(0.25f, (float)client.Of<NetUpdateMaterialMessage>().Single(m => m.InstanceID == materialId && m.ParameterIndex == 0).Value);

			// Parameter index 0 refers to _Glow, the first name in the list sent above, so 0.75
			// lands in that property.
			client.Send(new NetUpdateMaterialMessage(materialId, 0, ParameterType.Float, 0.75f));
			Assert.True(client.RunUntil(() => material.GetFloat("_Glow") == 0.75f));
		}
	}

	[Fact]
	public void SwappedShaderFromABundleIsReloadedOnItsMaterials()
	{
		GameObject cube = Cube("Cube", "Custom/Tile");
		using (RemoteClient client = RemoteClient.Connected(port))
		{
			Assert.True(client.RunUntil(() => client.Of<NetAddMaterialMessage>().Any()));
			Material material = cube.GetComponent<Renderer>().sharedMaterial;
			// The old shader object is kept to detect the swap, since the new shader carries the
			// same name.
			Shader before = material.shader;
			// The bundle bytes are text naming the shader and one Float parameter, matching the
			// names and types sent alongside them.
			byte[] bundle = Encoding.UTF8.GetBytes("SHADERBUNDLE\nCustom/Tile\n_Glow:Float\n");
			client.Send(new NetSwapShaderMessage("Custom/Tile", bundle, new[] { "_Glow" }, new[] { ParameterType.Float }));
			Assert.True(client.RunUntil(() => material.shader != before));
			Assert.Equal("Custom/Tile", material.shader.name);
		}
	}

	[Fact]
	public void GameTriggersRunFromTheClientAndComeBackRenamed()
	{
		GameObject sun = GameObject.Find("Sun");
		GameObject eye = GameObject.Find("UI Root/Camera");
		using (RemoteClient client = RemoteClient.Connected(port))
		{
			string[] expected = { "Disable Scene Synchronization", "Disable Remote Log", "Time of Day 1", "Unlock Camera" };
			Assert.True(client.RunUntil(() => expected.All(n => client.Of<NetAddTriggerMessage>().Any(t => t.name == n))));
			// Looks up a trigger's ID from its add message by name; the ID stays the same after a
			// rename, and the removal check below relies on that.
			int Id(string name) => client.Of<NetAddTriggerMessage>().Single(t => t.name == name).id;

			Quaternion start = sun.transform.localRotation;
			// Running Time of Day 1 renames the trigger to Time of Day 2 and sets the sun to 5
			// degrees about x, checked to one decimal place.
			client.Send(new NetTriggerMessage(Id("Time of Day 1")));
			Assert.True(client.RunUntil(() => client.Of<NetUpdateTriggerMessage>().Any(t => t.name == "Time of Day 2")));
			Assert.Equal(5f, sun.transform.localEulerAngles.x, 1);

			client.Send(new NetTriggerMessage(Id("Unlock Camera")));
			Assert.True(client.RunUntil(() => client.Of<NetUpdateTriggerMessage>().Any(t => t.name == "Lock Camera")));
			// After unlocking, a position the test sets on the camera must survive a frame
			// unchanged.
			eye.transform.localPosition = new Vector3(3, 0, 0);
			UnityHost.Step();
			Assert.Equal(new Vector3(3, 0, 0), eye.transform.localPosition);

			client.Send(new NetTriggerMessage(Id("Disable Scene Synchronization")));
			Assert.True(client.RunUntil(() => client.Of<NetUpdateTriggerMessage>().Any(t => t.name == "Enable Scene Synchronization")));

			// Removal goes by the trigger's current name, Lock Camera, yet the remove message
			// carries the ID first sent with Unlock Camera.
			RemoteBrainServer.instance.RemoveRemoteTrigger("Lock Camera");
			Assert.True(client.RunUntil(() => client.Of<NetRemoveTriggerMessage>().Any(t => t.id == Id("Unlock Camera"))));
		}
	}

	[Fact]
	public void GameLogReachesTheClientUntilTheRemoteLogIsDisabled()
	{
		using (RemoteClient client = RemoteClient.Connected(port))
		{
			Assert.True(client.RunUntil(() => client.Of<NetAddTriggerMessage>().Any(t => t.name == "Disable Remote Log")));
			// A warning is relayed with its text and its LogType as an integer.
			Debug.LogWarning("first words");
			Assert.True(client.RunUntil(() => client.Of<NetLogMessage>().Any(m => m.logString == "first words" && m.logType == (int)LogType.Warning)));

			client.Send(new NetTriggerMessage(client.Of<NetAddTriggerMessage>().Single(t => t.name == "Disable Remote Log").id));
			Assert.True(client.RunUntil(() => client.Of<NetUpdateTriggerMessage>().Any(t => t.name == "Enable Remote Log")));
			Debug.Log("unheard");
			// Runs 20 frames with a condition that never holds, giving an unwanted message time to
			// arrive.
			client.RunUntil(() => false, 20);
			Assert.DoesNotContain(client.Of<NetLogMessage>(), m => m.logString == "unheard");

			// The trigger is found this time through its update message, where the rename to
			// Enable Remote Log arrived, and it keeps the same ID.
			client.Send(new NetTriggerMessage(client.Of<NetUpdateTriggerMessage>().Single(t => t.name == "Enable Remote Log").id));
			Assert.True(client.RunUntil(() => client.Of<NetUpdateTriggerMessage>().Any(t => t.name == "Disable Remote Log")));
			Debug.Log("heard again");
			Assert.True(client.RunUntil(() => client.Of<NetLogMessage>().Any(m => m.logString == "heard again")));
		}
	}

	[Fact]
	public void ConnectionIndicatorShowsTheHandshake()
	{
		// Before any handshake the drawn labels include Disconnected; one frame after a handshake
		// they include Connected.
		Assert.Contains("Disconnected", UnityHost.DrawnLabels());
		using (RemoteClient client = RemoteClient.Connected(port))
		{
			UnityHost.Step();
			Assert.Contains("Connected", UnityHost.DrawnLabels());
		}
	}

	[Fact]
	public void LoadingTheNextSceneFreesThePortAndItsOwnServerListensAgain()
	{
		// The captured log shows whether updating a destroyed server throws.
		List<string> log = GameHarness.CaptureLog();
		RemoteBrainServer.Destroy(); // the scene's behaviour still updates the closed server
		UnityHost.Step();
		Assert.DoesNotContain(log, l => l.Contains("Exception"));
		// Loading the next scene and logging afterwards must go on without the old server.
		Application.LoadLevel("WorldMap");
		Debug.Log("still logging");
		// Starting and stopping a listener on the same port shows that the destroyed server
		// released it.
		TcpListener again = new TcpListener(IPAddress.Loopback, port);
		again.Start();
		again.Stop();
		UnityHost.Step();
		// The WorldMap scene's own server accepts a new client and mirrors that scene's objects.
		using (RemoteClient client = RemoteClient.Connected(port))
			Assert.True(client.RunUntil(() => client.Of<NetAddGameObjectMessage>().Any(m => m.Name == "_WORLD_MAP_MANAGER")));
	}

	[Fact]
	public void KeepAliveWhenIdleAndSilentClientIsDroppedThenNextClientGetsEverythingAgain()
	{
		Application.LoadLevel("CustomMaps"); // a scene at rest
		UnityHost.Step();
		// Created after the scene loads, so it has to be mirrored like any other object.
		new GameObject("Thing");
		using (RemoteClient client = RemoteClient.Connected(port))
		{
			Assert.True(client.RunUntil(() => client.Of<NetAddGameObjectMessage>().Any(m => m.Name == "Thing")));
			// With nothing changing, the server sends keep-alives. The client never answers, so
			// the server is expected to drop it, and each stage may take up to 20000 frames.
			Assert.True(client.RunUntil(() => client.Of<NetKeepAliveMessage>().Any(), 20000));
			Assert.True(client.RunUntil(() => !RemoteBrainServer.instance.Connected, 20000));
		}
		using (RemoteClient next = RemoteClient.Connected(port))
		{
			Assert.True(next.RunUntil(() => next.Of<NetAddGameObjectMessage>().Any(m => m.Name == "Thing")
				&& next.Of<NetAddTriggerMessage>().Any(t => t.name == "Disable Remote Log")));
		}
	}
}
