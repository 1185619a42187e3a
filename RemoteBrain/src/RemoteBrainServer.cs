/*
 * Runs the in-game side of a remote link: it listens on a fixed port, mirrors scene objects and
 * materials to a connected client, applies edits the client sends back, and exposes named
 * callbacks the client can fire. Once the scene synchronizer reports its sync complete, each
 * Update call either exchanges messages and processes one loaded shader bundle, or advances the
 * synchronizer, and the two kinds of call alternate. Remote triggers move between pending,
 * established, updated and removed lists, and the list a trigger sits in decides whether an add,
 * update or remove message goes out next. When a connection drops, all trigger state is folded
 * back into the pending list so the next client receives the full set again. Log output is
 * forwarded to the client while one is connected.
 */
using UnityEngine;
using System.Collections.Generic;
using RemoteBrain.Network.NetMessages;

namespace RemoteBrain
{
	/// <summary>
	/// Reached only through instance, and nothing here runs on its own: the host must call Update
	/// repeatedly to drive networking, scene mirroring and message exchange.
	/// </summary>
	public class RemoteBrainServer
	{
		// Standard trigger name tags
		private const string mEnableSyncTag =  "Enable Scene Synchronization";
		/// <summary>
		/// Each feature has an enable tag and a disable tag, and only one of each pair is
		/// registered at a time. The registered tag names the action the client can request, and
		/// firing it swaps in the opposite tag under the same trigger id.
		/// </summary>
		private const string mDisableSyncTag = "Disable Scene Synchronization";	
		private const string mEnableLogTag =   "Enable Remote Log";
		private const string mDisableLogTag =  "Disable Remote Log";	
	
		// Functions called by remote triggers
		public delegate void LocalFunc();
	
		// Remote triggers
		private int mNextTriggerID = 0;
		/// <summary>
		/// Triggers the client has not been told about yet. CreateOutgoingMessages sends an add
		/// message for each one and moves it to mTriggers, and a disconnect refills this list from
		/// the other lists so a reconnecting client gets every trigger again.
		/// </summary>
		private List<RemoteTrigger> mPendingTriggers;
		/// <summary>
		/// Established triggers renamed since the last send. Each goes out as an update message
		/// with its original id and then returns to mTriggers.
		/// </summary>
		private List<RemoteTrigger> mUpdatedTriggers;
		/// <summary>
		/// Triggers the client already knows about; an incoming trigger message can fire only
		/// these, matched by id.
		/// </summary>
		private List<RemoteTrigger> mTriggers;
		/// <summary>
		/// Triggers removed after the client learned of them, held only until a remove message with
		/// their id is sent. A trigger removed while still pending never lands here, because the
		/// client never saw it.
		/// </summary>
		private List<RemoteTrigger> mRemovedTriggers;
		
		// Shaders waiting to be applied to materials
		private struct ShaderAssetBundle
		{
			/// <summary>
			/// Asynchronous load started from bytes the client sent; UpdatePendingShaders polls its
			/// isDone flag.
			/// </summary>
			public AssetBundleCreateRequest bundle;
			/// <summary>
			/// Property descriptors built from the same message, applied to matching materials once
			/// the bundle finishes loading.
			/// </summary>
			public ShaderHolder.ShaderProperty[] properties;
		};
		/// <summary>
		/// First-in, first-out queue; only its head entry is examined on each message-handling
		/// call.
		/// </summary>
		private List<ShaderAssetBundle> mPendingShaderBundles;
		
		// Scene and network synchronization;
		private bool mMessagesHandled = false;
		private SceneSynchronizer mSceneSynchronizer;
		private NetworkManagerServer mNetworkManagerServer;
		/// <summary>
		/// When false, Update stops advancing the synchronizer. The message-handling calls still
		/// alternate, so triggers, logs and incoming edits keep working.
		/// </summary>
		private bool mSynchronizeScene = true;
		/// <summary>
		/// Forwards the network manager's state, so it is valid as soon as the constructor has run.
		/// </summary>
		public bool Connected { get { return mNetworkManagerServer.Connected; } }
		/// <summary>
		/// Connection state at the previous Update, used to spot the first call after the link
		/// drops so the reset branch runs once.
		/// </summary>
		private bool mConnectedLastFrame = false;
		
		// Singleton
		
		private static RemoteBrainServer mRemoteBrainServer = null;
		/// <summary>
		/// Creates the server lazily. The constructor starts listening, so the first read of this
		/// property opens the port.
		/// </summary>
		public static RemoteBrainServer instance {
			get { 
				if (mRemoteBrainServer == null)
					mRemoteBrainServer = new RemoteBrainServer();
				return mRemoteBrainServer;
			}
		}
		
		// Destructor
		
		public static void Destroy()
		{		
			// After Destroy, the next read of instance builds a fresh server that listens again.
			if (mRemoteBrainServer != null)
			{
				if (mRemoteBrainServer.mNetworkManagerServer != null)
					mRemoteBrainServer.mNetworkManagerServer.Close();
				// Detaches HandleLog so log output no longer reaches the discarded server.
				Application.RegisterLogCallback(null);
				
				mRemoteBrainServer = null;
			}
		}

		// Constructor
		
		private RemoteBrainServer()
		{	
			// Triggers
			mPendingTriggers = new List<RemoteTrigger>();
			// The trigger lists must exist before the AddRemoteTrigger calls below, which search
			// them for duplicate names.
			mUpdatedTriggers = new List<RemoteTrigger>();
			mTriggers = new List<RemoteTrigger>();
			mRemovedTriggers = new List<RemoteTrigger>();
			
			// Synched scene is enabled by default
			AddRemoteTrigger(mDisableSyncTag, DisableSceneSync);
			// Scene sync starts on, which is why the disable tag is the one registered above; its
			// callback later swaps in the enable tag.
			mSynchronizeScene = true;
			
			// Remote log is enabled by default
			AddRemoteTrigger(mDisableLogTag, DisableRemoteLog);
			// Log forwarding also starts on, which pairs with the disable-log trigger just added.
			Application.RegisterLogCallback(HandleLog);

			// Shaders
			mPendingShaderBundles = new List<ShaderAssetBundle>();
			
			// Message Handling
			mMessagesHandled = false;

			// Synchronization
			mSceneSynchronizer = new SceneSynchronizer();
			
			// Networking
			mNetworkManagerServer = new NetworkManagerServer();
			
			// Starts listening at once, so a client can connect before the first Update, but the
			// connection is only acted on when Update runs.
			mNetworkManagerServer.Listen(NetworkPort.RemoteBrainPort);
			
			// Unity keeps calling Update while the application is unfocused, so mirroring and
			// messaging continue when the host window is in the background.
			Application.runInBackground = true;
		}
		
		// Public
		
		public void Update()
		{
			// Only do scene update and handling if we are connected
			if (mNetworkManagerServer.Connected == true)
			{
				// If the application has finished the first frame and we are finished
				// Synchronizing assets with the client, then start sending and receiving
				// messages.
				if (mSceneSynchronizer.SyncComplete == true && 
				    mMessagesHandled == false)
				{
					// Outgoing messages go first because this step moves new holders into
					// UpdatedHolders. Incoming edits handled next can then find holders that were
					// announced in this same call.
					CreateOutgoingMessages();
					// Drains every queued incoming message before returning.
					HandleIncomingMessages();
					
					// Forces the next call into the else branch, so once sync is complete, message
					// calls and scene-update calls alternate. For example, calls 1, 3 and 5
					// exchange messages and calls 2, 4 and 6 update the scene.
					mMessagesHandled = true;
					
					// Handle any objects that need to update once shaders
					// have finished loading.
					UpdatePendingShaders();
				}
				// Keep updating the scene
				else
				{
					// Only send scene info if sync is enabled
					if (mSynchronizeScene == true)
						mSceneSynchronizer.Update();
					
					// Until SyncComplete is true this branch runs on every call, so the
					// synchronizer keeps working while no messages are exchanged.
					mMessagesHandled = false;
				}
				
				// Recorded so the branch below can tell a dropped link apart from a server that
				// never had a client.
				mConnectedLastFrame = true;
			}
			else if (mConnectedLastFrame == true)
			{		
				// Reset scene sync
				mSceneSynchronizer.Reset();
				
				// Move updated triggers back to pending list
				if (mUpdatedTriggers.Count > 0)
				{
					// The next client never received these renames, so the triggers go back to
					// pending and will be sent as adds, still carrying their original ids.
					mPendingTriggers.AddRange(mUpdatedTriggers);
					mUpdatedTriggers.Clear();
				}
				
				// Move triggers back to pending list
				if (mTriggers.Count > 0)
				{
					// Established triggers must also be announced again to whichever client
					// connects next.
					mPendingTriggers.AddRange(mTriggers);
					// Once the staged removals are discarded just below, the pending list holds
					// every live trigger and the other three lists are empty.
					mTriggers.Clear();
				}
				
				// Remove any triggers staged for removal
				mRemovedTriggers.Clear();
				
				// Check to see if we can re-enable synchronization
				if (mPendingTriggers.Find(trigger => { return trigger.name == mEnableSyncTag;} ) != null)
				{
					// An enable-sync tag in the list means the previous client switched sync off.
					// EnableSceneSync turns it back on, and because the trigger is now pending, it
					// is renamed in place to the disable tag, so each new client starts with sync
					// running.
					EnableSceneSync();
				}
				
				// Cleared so this reset branch runs once per disconnect.
				mConnectedLastFrame = false;
			}
			
			// Runs on every call, whether or not a client is connected.
			mNetworkManagerServer.Update();
		}
		
		/// <summary>
		/// Registers a named callback under the next id from mNextTriggerID; ids are never reused,
		/// even after a removal. A name must be unique across the pending, updated and established
		/// lists, and a duplicate only logs an error and leaves the lists unchanged. A name that is
		/// only staged for removal can be added again at once and gets a new id. The new trigger
		/// reaches the client on the next message-handling call.
		/// </summary>
		public void AddRemoteTrigger(string name, LocalFunc func)
		{
			// Check to see if trigger with same name already exists
			RemoteTrigger pendingTrigger = mPendingTriggers.Find(curTrigger => { return curTrigger.name == name;} );
			RemoteTrigger updatedTrigger = mUpdatedTriggers.Find(curTrigger => { return curTrigger.name == name;} );
			RemoteTrigger trigger = mTriggers.Find(curTrigger => { return curTrigger.name == name;} );
			
			// If not, add it to the list to be added
			if (pendingTrigger == null &&
			    updatedTrigger == null &&
			    trigger == null)
				mPendingTriggers.Add(new RemoteTrigger(mNextTriggerID++, name, func));
			// If so, throw an error
			else
				Debug.LogError("<color=#6E4299ff><RemoteBrain></color> Add trigger failed - Trigger with name \"" + name + "\" already exists");
		}
		
		/// <summary>
		/// Renames a trigger and swaps its callback while keeping its id, so the client can match
		/// the change to the entry it already shows. Where the trigger sits decides what the client
		/// is told: a pending trigger stays pending and is sent as an add, an established one moves
		/// to updated and is sent as an update, and an updated one is replaced where it is. An
		/// unknown oldName only logs an error.
		/// </summary>
		public void UpdateRemoteTrigger(string oldName, string newName, LocalFunc func)
		{
			RemoteTrigger trigger;
			
			// Check to see if trigger exists in pending list
			trigger = mPendingTriggers.Find(curTrigger => { return curTrigger.name == oldName;} );
			// If so, replace its values, removing it and readding it to make sure
			// that the collection will be refreshed in it's entirety during a sync.
			if (trigger != null)
			{
				mPendingTriggers.Remove(trigger);
				// Replaced by a new object that keeps the old id. The client has not seen this
				// trigger yet, so its add message will carry the new name; removing and re-adding
				// also moves it to the end of the list.
				mPendingTriggers.Add(new RemoteTrigger(trigger.id, newName, func));
				return;
			}
			
			// Check to see if trigger exists in established list
			trigger = mTriggers.Find(curTrigger => { return curTrigger.name == oldName;} );
			// If so, replace its values, removing it from the trigger list and
			// adding it to the updated list
			if (trigger != null)
			{
				mTriggers.Remove(trigger);
				// The client already has this id, so it must receive an update message;
				// CreateOutgoingMessages sends that message and then returns the trigger to
				// mTriggers.
				mUpdatedTriggers.Add(new RemoteTrigger(trigger.id, newName, func));
				return;
			}
			
			// Check to see if trigger exists in updated list
			RemoteTrigger updatedTrigger;
			updatedTrigger = mUpdatedTriggers.Find(curTrigger => { return curTrigger.name == oldName;} );
			// If so, replace its values
			if (updatedTrigger != null)
			{
				mUpdatedTriggers.Remove(updatedTrigger);
				// Still waiting for its update message, so it stays in the updated list with only
				// the latest name and callback.
				mUpdatedTriggers.Add(new RemoteTrigger(updatedTrigger.id, newName, func));
				return;
			}
			
			//If not, throw an error
			Debug.LogError("<color=#6E4299ff><RemoteBrain></color> Update trigger failed - Trigger with name \"" + oldName + "\" does not exist");
		}
		
		/// <summary>
		/// A pending trigger is simply dropped, since the client never received it. An established
		/// or updated trigger is staged in mRemovedTriggers so the next message-handling call sends
		/// a remove message with its id. An unknown name only logs an error.
		/// </summary>
		public void RemoveRemoteTrigger(string name)
		{
			RemoteTrigger trigger;
			
			// Check to see if trigger exists in pending list
			trigger = mPendingTriggers.Find(curTrigger => { return curTrigger.name == name;} );
			// If so, remove it
			if (trigger != null)
			{
				mPendingTriggers.Remove(trigger);
				return;
			}
			
			// Check to see if trigger exists in established list
			trigger = mTriggers.Find(curTrigger => { return curTrigger.name == name;} );
			// If so, remove it
			if (trigger != null)
			{
				mTriggers.Remove(trigger);
				mRemovedTriggers.Add(trigger);
				return;
			}
			
			// Check to see if trigger exists in updated list
			RemoteTrigger updatedTrigger;
			updatedTrigger = mUpdatedTriggers.Find(curTrigger => { return curTrigger.name == name;} );
			// If so, remove it
			if (updatedTrigger != null)
			{
				mUpdatedTriggers.Remove(updatedTrigger);
				// The pending rename for this trigger is never sent; only the removal goes out.
				mRemovedTriggers.Add(updatedTrigger);
				return;
			}
			
			// If not, throw an error
			Debug.LogError("<color=#6E4299ff><RemoteBrain></color> Remove trigger failed - Trigger with name \"" + name + "\" does not exists");
		}
	
		// Private
		
		private void EnableSceneSync()
		{
			// Sets the flag and replaces the enable-sync trigger with a disable-sync trigger under
			// the same id. All four toggles below follow this pattern, each callback installing
			// its opposite. They run as trigger callbacks inside HandleIncomingMessages, so the
			// renamed trigger reaches the client on the next message-handling call.
			mSynchronizeScene = true;
			UpdateRemoteTrigger(mEnableSyncTag, mDisableSyncTag, DisableSceneSync);
		}
		
		private void DisableSceneSync()
		{
			mSynchronizeScene = false;
			UpdateRemoteTrigger(mDisableSyncTag, mEnableSyncTag, EnableSceneSync);
		}
		
		private void EnableRemoteLog()
		{
			// Re-registering HandleLog resumes forwarding of log entries to the client.
			Application.RegisterLogCallback(HandleLog);			
			UpdateRemoteTrigger(mEnableLogTag, mDisableLogTag, DisableRemoteLog);
		}
		
		private void DisableRemoteLog()
		{
			// Passing null detaches the callback, so no log output reaches the client until the
			// enable-log trigger is fired.
			Application.RegisterLogCallback(null);
			UpdateRemoteTrigger(mDisableLogTag, mEnableLogTag, EnableRemoteLog);
		}
		
		/// <summary>
		/// Builds all outgoing traffic for one message-handling call in a fixed order: updates for
		/// dirty known holders, adds for new holders, removals for deleted holders, then trigger
		/// removals, trigger adds and trigger renames. Updates are built before new holders join
		/// the updated list, so a holder introduced in this call is sent once, as an add, and not
		/// also as an update.
		/// </summary>
		private void CreateOutgoingMessages()
		{
			List<Holder> updatedHolders = mSceneSynchronizer.UpdatedHolders;
			foreach(Holder holder in updatedHolders)
			{
				// Update existing holders
				if (holder.Dirty == true)
				{	
					// Dirty holders of any other object type send nothing but are still cleared
					// below.
					switch (holder.ObjectType)
					{
					case Holder.EObjectType.GameObjectObject:
						CreateOutgoingGameObjectUpdateMessages(holder as GameObjectHolder);
						break;
					case Holder.EObjectType.MaterialObject:
						CreateOutgoingMaterialUpdateMessages(holder as MaterialHolder);
						break;
					}
					
					// Clear existing holders once they've been updated
					holder.Clear();
				}
			}
			
			// Add new holders
			List<Holder> newHolders = mSceneSynchronizer.NewHolders;
			if (newHolders.Count > 0)
			{
				foreach(Holder holder in newHolders)
				{
					switch (holder.ObjectType)
					{
					case Holder.EObjectType.GameObjectObject:
						CreateOutgoingGameObjectNewMessages(holder as GameObjectHolder);
						break;
					case Holder.EObjectType.MaterialObject:
						CreateOutgoingMaterialNewMessage(holder as MaterialHolder);
						break;
					}
					
					// Clear new holders
					holder.Clear();
				}
				
				// Move new holders to updated list
				updatedHolders.AddRange(newHolders);
				
				// Remove new holders from list
				newHolders.Clear();
			}
			
			// Remove removed holders
			List<Holder> removedHolders = mSceneSynchronizer.RemovedHolders;
			// Each deleted holder yields one remove message keyed by its instance id; other object
			// types yield none.
			foreach(Holder holder in removedHolders)
			{
				// Send removal of holder
				NetMessage netRemovedMsg = null;
				switch (holder.ObjectType)
				{
				case Holder.EObjectType.GameObjectObject:
					netRemovedMsg = new NetRemoveGameObjectMessage(holder.InstanceID);
					break;
				case Holder.EObjectType.MaterialObject:
					netRemovedMsg = new NetRemoveMaterialMessage(holder.InstanceID);
					break;
				}
				
				if (netRemovedMsg != null)
					mNetworkManagerServer.SendMessage(netRemovedMsg);
			}
			
			// Remove triggers staged for removal
			foreach (RemoteTrigger trigger in mRemovedTriggers)
				mNetworkManagerServer.SendMessage(new NetRemoveTriggerMessage(trigger.id));
			// Cleared after sending, so each trigger remove message goes out once.
			mRemovedTriggers.Clear();
			
			// Add pending triggers
			if (mPendingTriggers.Count > 0)
			{
				// Adds go out in list order, which is registration order except that a trigger
				// renamed while pending is moved to the end.
				foreach (RemoteTrigger trigger in mPendingTriggers)
				{
					NetMessage netAddTriggerMsg = new NetAddTriggerMessage(trigger.name, trigger.id);
					mNetworkManagerServer.SendMessage(netAddTriggerMsg);
					
					// Add trigger to established list
					mTriggers.Add(trigger);
				}
				
				// Remove pending triggers from list
				mPendingTriggers.Clear();
			}
	
			// Update edited triggers
			if (mUpdatedTriggers.Count > 0)
			{
				// Renamed triggers rejoin mTriggers only here, so they can be fired again only
				// after their update message has been sent.
				foreach (RemoteTrigger trigger in mUpdatedTriggers)
				{
					NetMessage netUpdateTriggerMsg = new NetUpdateTriggerMessage(trigger.name, trigger.id);
					mNetworkManagerServer.SendMessage(netUpdateTriggerMsg);
					
					// Add trigger to established list
					mTriggers.Add(trigger);
				}
				
				// Remove updated triggers from list
				mUpdatedTriggers.Clear();
			}
		}
		
		/// <summary>
		/// Sends one message per dirty field, each tagged with holder.DirtyLastUpdate. When the
		/// whole renderer is dirty, the full renderer group is sent (type, enabled, both shadow
		/// flags and both bounds); otherwise each renderer field is sent only when its own flag is
		/// set. Camera fields follow the same full-or-partial rule.
		/// </summary>
		private void CreateOutgoingGameObjectUpdateMessages(GameObjectHolder holder)
		{
			// Parent
			if (holder.ParentDirty == true)
			{
				NetMessage netParentMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.Parent, holder.ParentInstanceID);
				mNetworkManagerServer.SendMessage(netParentMsg, holder.DirtyLastUpdate);
			}
			
			// Name
			if (holder.NameDirty == true)
			{
				NetMessage netNameMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.Name, holder.Name);
				mNetworkManagerServer.SendMessage(netNameMsg, holder.DirtyLastUpdate);
			}
			
			// Active
			if (holder.EnableDirty == true)
			{
				NetMessage netEnableMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.Active, holder.Enabled);
				mNetworkManagerServer.SendMessage(netEnableMsg, holder.DirtyLastUpdate);
			}
			
			// Position
			if (holder.PositionDirty == true)
			{
				NetMessage netPositionMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.Position, holder.Position);
				mNetworkManagerServer.SendMessage(netPositionMsg, holder.DirtyLastUpdate);
			}
			
			// Rotation
			if (holder.RotateDirty == true)
			{
				NetMessage netRotationMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.Rotation, holder.Rotate);
				mNetworkManagerServer.SendMessage(netRotationMsg, holder.DirtyLastUpdate);
			}
			
			// Scale
			if (holder.ScaleDirty == true)
			{
				NetMessage netScaleMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.Scale, holder.Scale);
				mNetworkManagerServer.SendMessage(netScaleMsg, holder.DirtyLastUpdate);
			}
			
			// Renderer
			if (holder.RendererDirty == true)
			{
				// This branch ignores the per-field renderer flags and always sends all six
				// renderer values together.
				NetMessage netRendererMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.RendererType, holder.Renderer);
				mNetworkManagerServer.SendMessage(netRendererMsg, holder.DirtyLastUpdate);
				
				netRendererMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.RendererEnabled, holder.RendererEnabled);
				mNetworkManagerServer.SendMessage(netRendererMsg, holder.DirtyLastUpdate);
				
				netRendererMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.CastShadows, holder.CastShadows);
				mNetworkManagerServer.SendMessage(netRendererMsg, holder.DirtyLastUpdate);
				
				netRendererMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.ReceiveShadows, holder.ReceiveShadows);
				mNetworkManagerServer.SendMessage(netRendererMsg, holder.DirtyLastUpdate);

				netRendererMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.BoundsMin, holder.boundMin);
				mNetworkManagerServer.SendMessage(netRendererMsg, holder.DirtyLastUpdate);
				
				netRendererMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.BoundsMax, holder.boundMax);
				mNetworkManagerServer.SendMessage(netRendererMsg, holder.DirtyLastUpdate);
			}
			// Partial renderer updates
			else 
			{	
				// Reached only when the whole renderer is not dirty, so each renderer field is
				// checked on its own.
				if (holder.RendererEnabledDirty == true)
				{
					NetMessage netRendererMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.RendererEnabled, holder.RendererEnabled);
					mNetworkManagerServer.SendMessage(netRendererMsg, holder.DirtyLastUpdate);
				}
				
				if (holder.CastShadowsDirty == true)
				{
					NetMessage netRendererMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.CastShadows, holder.CastShadows);
					mNetworkManagerServer.SendMessage(netRendererMsg, holder.DirtyLastUpdate);
				}
				
				if (holder.ReceiveShadowsDirty == true)
				{
					NetMessage netRendererMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.ReceiveShadows, holder.ReceiveShadows);
					mNetworkManagerServer.SendMessage(netRendererMsg, holder.DirtyLastUpdate);	
				}
					
				if (holder.boundMinDirty == true)
				{
					NetMessage netRendererMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.BoundsMin, holder.boundMin);
					mNetworkManagerServer.SendMessage(netRendererMsg, holder.DirtyLastUpdate);
				}
				
				if (holder.boundMaxDirty == true)
				{
					NetMessage netRendererMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.BoundsMax, holder.boundMax);
					mNetworkManagerServer.SendMessage(netRendererMsg, holder.DirtyLastUpdate);
				}
			}
			
			// Camera
			if (holder.cameraDirty == true)
			{
				// Full camera group: type, field of view, near and far. The individual camera
				// flags are not consulted in this branch.
				NetMessage netCameraMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.CameraType, holder.camera);
				mNetworkManagerServer.SendMessage(netCameraMsg, holder.DirtyLastUpdate);
				
				netCameraMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.FieldOfView, holder.fieldOfView);
				mNetworkManagerServer.SendMessage(netCameraMsg, holder.DirtyLastUpdate);
				
				netCameraMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.Near, holder.near);
				mNetworkManagerServer.SendMessage(netCameraMsg, holder.DirtyLastUpdate);
				
				netCameraMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.Far, holder.far);
				mNetworkManagerServer.SendMessage(netCameraMsg, holder.DirtyLastUpdate);
				
			}
			// Partial camera updates
			else 
			{		
				if (holder.fieldOfViewDirty == true )
				{
					NetMessage netCameraMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.FieldOfView, holder.fieldOfView);
					mNetworkManagerServer.SendMessage(netCameraMsg, holder.DirtyLastUpdate);
				}
				
				if (holder.nearDirty == true)
				{
					NetMessage netCameraMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.Near, holder.near);
					mNetworkManagerServer.SendMessage(netCameraMsg, holder.DirtyLastUpdate);
				}
				
				if (holder.farDirty == true)
				{
					NetMessage netCameraMsg = new NetUpdateGameObjectMessage(holder.InstanceID, NetMessage.ENetGameObjectUpdateType.Far, holder.far);
					mNetworkManagerServer.SendMessage(netCameraMsg, holder.DirtyLastUpdate);
				}
			}
		}
		
		/// <summary>
		/// Sends either a shader change or property changes for a material, never both in the same
		/// call, because a dirty shader name skips the property loop. The holder is null when the
		/// cast in CreateOutgoingMessages does not match, hence the guard.
		/// </summary>
		private void CreateOutgoingMaterialUpdateMessages(MaterialHolder holder)
		{
			if (holder != null)
			{
				// Shader
				if (holder.ShaderNameDirty == true)
				{
					NetMessage netMsg = new NetUpdateMaterialShaderMessage(holder.InstanceID, holder.ShaderName);
					mNetworkManagerServer.SendMessage(netMsg);
				}
				else
				{
					if (holder.MaterialPropertys != null)
					{
						// Mat Parameter
						for (System.Int32 index = 0; index < holder.MaterialPropertys.Length; index++)
						{
							// Each property is identified by its array position, and
							// HandleIncomingMaterialMessage reads the same index, so both ends
							// must keep properties in the same order. For example, a dirty Color
							// at position 2 is sent as index 2 with type Color.
							if (holder.MaterialPropertys[index].Dirty == true)
							{
								NetMessage netMsg = null;
								if (holder.MaterialPropertys[index].Type == ShaderHolder.ShaderPropType.Float)
									netMsg = new NetUpdateMaterialMessage(holder.InstanceID, index, NetMessage.ENetMaterialParameterType.Float, holder.MaterialPropertys[index].Value);
								else if (holder.MaterialPropertys[index].Type == ShaderHolder.ShaderPropType.Vector)
									netMsg = new NetUpdateMaterialMessage(holder.InstanceID, index, NetMessage.ENetMaterialParameterType.Vector, holder.MaterialPropertys[index].Value);
								else if (holder.MaterialPropertys[index].Type == ShaderHolder.ShaderPropType.Color)
									netMsg = new NetUpdateMaterialMessage(holder.InstanceID, index, NetMessage.ENetMaterialParameterType.Color, holder.MaterialPropertys[index].Value);
								else if (holder.MaterialPropertys[index].Type == ShaderHolder.ShaderPropType.TexEnv)
									netMsg = new NetUpdateMaterialMessage(holder.InstanceID, index, NetMessage.ENetMaterialParameterType.TexEnv, holder.MaterialPropertys[index].Value);
								else if (holder.MaterialPropertys[index].Type == ShaderHolder.ShaderPropType.TexScale)
									netMsg = new NetUpdateMaterialMessage(holder.InstanceID, index, NetMessage.ENetMaterialParameterType.TexScale, holder.MaterialPropertys[index].Value);
								else if (holder.MaterialPropertys[index].Type == ShaderHolder.ShaderPropType.TexOffset)
									netMsg = new NetUpdateMaterialMessage(holder.InstanceID, index, NetMessage.ENetMaterialParameterType.TexOffset, holder.MaterialPropertys[index].Value);
								
								// A property type outside the six mapped ones leaves netMsg null
								// and sends nothing.
								if (netMsg != null)
									mNetworkManagerServer.SendMessage(netMsg, holder.DirtyLastUpdate);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Chooses one of four NetAddGameObjectMessage forms from whether the holder has a renderer
		/// and whether it has a camera. The four branches cover every combination, so netMsg is
		/// always set before it is sent. Renderer and camera kinds are sent as their int values.
		/// </summary>
		private void CreateOutgoingGameObjectNewMessages(GameObjectHolder holder)
		{
			NetMessage netMsg = null;
			
			//	Don't have to worry about missing parent, as holders
			// 	with parents will always appear after their parents in
			//	the list.
			
			// No renderer, no camera
			if (holder.Renderer == GameObjectHolder.ERenderer.None &&
			    holder.camera == GameObjectHolder.ECamera.None)
			{
				netMsg = new NetAddGameObjectMessage(
				                                     holder.InstanceID, 
													 holder.ParentInstanceID, 
													 holder.Name, 
													 holder.Enabled,
													 holder.Position,
													 holder.Rotate,
													 holder.Scale
													);
			}
			// No renderer, camera enabled
			else if (holder.Renderer == GameObjectHolder.ERenderer.None &&
			         holder.camera != GameObjectHolder.ECamera.None)
			{
				// Example: a holder with Renderer None and a camera lands here. The message adds
				// the camera type, enabled flag, field of view, near and far to the base fields.
				netMsg = new NetAddGameObjectMessage(
				                                     holder.InstanceID, 
				                                     holder.ParentInstanceID, 
				                                     holder.Name, 
				                                     holder.Enabled,
				                                     holder.Position,
				                                     holder.Rotate,
				                                     holder.Scale,
				                                     (int)holder.camera,
				                                     holder.cameraEnabled,
				                                     holder.fieldOfView,
				                                     holder.near,
				                                     holder.far
				                                    );
			}
			// Renderer enabled, no camera
			else if (holder.Renderer != GameObjectHolder.ERenderer.None &&
			         holder.camera == GameObjectHolder.ECamera.None)
			{
				// The renderer forms also carry MaterialsInstanceID, the renderer flags and both
				// bounds.
				netMsg = new NetAddGameObjectMessage(
				                                     holder.InstanceID, 
				                                     holder.ParentInstanceID, 
				                                     holder.Name, 
				                                     holder.Enabled,
				                                     holder.Position,
				                                     holder.Rotate,
				                                     holder.Scale,
				                                     (int)holder.Renderer,
				                                     holder.MaterialsInstanceID,
				                                     holder.RendererEnabled,
				                                     holder.CastShadows,
						                             holder.ReceiveShadows,
				                                     holder.boundMin,
				                                     holder.boundMax
				                                    );
			}
			// Renderer and Camera
			else
			{
				netMsg = new NetAddGameObjectMessage(
				                                     holder.InstanceID, 
				                                     holder.ParentInstanceID, 
				                                     holder.Name, 
				                                     holder.Enabled,
				                                     holder.Position,
				                                     holder.Rotate,
				                                     holder.Scale,
				                                     (int)holder.Renderer,
				                                     holder.MaterialsInstanceID,
				                                     holder.RendererEnabled,
				                                     holder.CastShadows,
						                             holder.ReceiveShadows,
				                                     holder.boundMin,
				                                     holder.boundMax,
				                                     (int)holder.camera,
				                                     holder.cameraEnabled,
				                                     holder.fieldOfView,
				                                     holder.near,
				                                     holder.far
				                                    );
			}
			
			// Send message
			mNetworkManagerServer.SendMessage(netMsg);
		}
		
		/// <summary>
		/// Announces a material only by instance id, name and shader name; property values follow
		/// later as update messages.
		/// </summary>
		private void CreateOutgoingMaterialNewMessage(MaterialHolder holder)
		{
			//	Don't have to worry about missing shader, as holders
			// 	with shaders will always appear after their shader holders 
			//  in the list.
			
			// Send Message
			NetMessage netMsg = new NetAddMaterialMessage(holder.InstanceID, holder.Name, holder.ShaderName);
			mNetworkManagerServer.SendMessage(netMsg);
		}
	
		/// <summary>
		/// Reads until ReciveMessage returns null, so every queued message is handled in one call.
		/// Dispatch compares exact runtime types, so a subclass of a listed message type matches
		/// nothing, and unlisted types are dropped.
		/// </summary>
		private void HandleIncomingMessages()
		{
			NetMessage incomingMsg = mNetworkManagerServer.ReciveMessage();
			
			while(incomingMsg != null)
			{
				if (incomingMsg.GetType() == typeof(NetUpdateGameObjectMessage))
				{
					HandleIncomingGameObjectMessage(incomingMsg as NetUpdateGameObjectMessage);
				}
				
				else if (incomingMsg.GetType() == typeof(NetAddShaderParametersMessage))
				{
					HandleIncomingAddShaderParametersMessage(incomingMsg as NetAddShaderParametersMessage);
				}
				else if (incomingMsg.GetType() == typeof(NetUpdateMaterialMessage))
				{
					HandleIncomingMaterialMessage(incomingMsg as NetUpdateMaterialMessage);
				}
				else if (incomingMsg.GetType() == typeof(NetSwapShaderMessage))
				{
					HandleIncomingSwapShaderMessage(incomingMsg as NetSwapShaderMessage);
				}
				else if (incomingMsg.GetType() == typeof(NetTriggerMessage))
				{
					NetTriggerMessage netTriggerMsg = (NetTriggerMessage)incomingMsg;
					
					// Only established triggers can fire. A trigger that is still pending or
					// waiting for its update message is not found, and the request is ignored. The
					// toggle callbacks move the trigger between lists, which does not disturb this
					// lookup because Find has already returned.
					RemoteTrigger trigger = mTriggers.Find(curTrigger => { return curTrigger.id == netTriggerMsg.id;} );
					if (trigger != null)
					{
						trigger.Trigger();
						// While remote logging is on, this log line is itself forwarded to the
						// client through HandleLog.
						Debug.Log("<color=#6E4299ff><RemoteBrain></color> Trigger \"" + trigger.name + "\" called.");
					}
				}
				
				incomingMsg = mNetworkManagerServer.ReciveMessage();
			}
		}
		
		/// <summary>
		/// Applies one client edit to the matching game object holder. Only UpdatedHolders is
		/// searched, and both the instance id and the object type must match, so a material with
		/// the same id is never picked. Each case unboxes NewValue, which throws if the boxed type
		/// differs from the cast, such as a boxed int where a float is expected. Update types not
		/// listed here are ignored.
		/// </summary>
		private void HandleIncomingGameObjectMessage(NetUpdateGameObjectMessage netUpdateMsg)
		{
			GameObjectHolder holder = mSceneSynchronizer.UpdatedHolders.Find(x => { return x.InstanceID == netUpdateMsg.InstanceID && x.ObjectType==Holder.EObjectType.GameObjectObject;}) as GameObjectHolder;
			if (holder != null)
			{
				// Parent
				if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.Parent)
				{
					holder.ParentInstanceID = (int)netUpdateMsg.NewValue;
				}
				// Name
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.Name)
				{
					holder.Name = (string)netUpdateMsg.NewValue;
				}
				// Active
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.Active)
				{
					holder.Enabled = (bool)netUpdateMsg.NewValue;
				}
				// Position
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.Position)
				{
					holder.Position = (Vector3)netUpdateMsg.NewValue;
				}
				// Rotation
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.Rotation)
				{
					holder.Rotate = (Vector3)netUpdateMsg.NewValue;
				}
				// Scale
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.Scale)
				{
					holder.Scale = (Vector3)netUpdateMsg.NewValue;
				}
				// Renderer Type
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.RendererType)
				{
					// The renderer kind arrives as a boxed int, so it is unboxed to int before the
					// enum cast.
					holder.Renderer = (GameObjectHolder.ERenderer)(int)netUpdateMsg.NewValue;
				}
				// Renderer  Enabled
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.RendererEnabled)
				{
					holder.RendererEnabled = (bool)netUpdateMsg.NewValue;
				}
				// Cast Shadows
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.CastShadows)
				{
					holder.CastShadows = (bool)netUpdateMsg.NewValue;
				}
				// Receive Shadows
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.ReceiveShadows)
				{
					holder.ReceiveShadows = (bool)netUpdateMsg.NewValue;
				}
				// Bounds Min
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.BoundsMin)
				{
					holder.boundMin = (Vector3)netUpdateMsg.NewValue;
				}
				// Bounds Max
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.BoundsMax)
				{
					holder.boundMax = (Vector3)netUpdateMsg.NewValue;
				}
				// Camera Type
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.CameraType)
				{
					holder.camera = (GameObjectHolder.ECamera)netUpdateMsg.NewValue;
				}
				// Camera Enabled
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.CameraEnbaled)
				{
					holder.cameraEnabled = (bool)netUpdateMsg.NewValue;				
				}
				// Field of View
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.FieldOfView)
				{
					holder.fieldOfView = (float)netUpdateMsg.NewValue;
				}
				// Near
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.Near)
				{
					holder.near = (float)netUpdateMsg.NewValue;
				}
				// Far
				else if (netUpdateMsg.UpdateType == NetMessage.ENetGameObjectUpdateType.Far)
				{
					holder.far = (float)netUpdateMsg.NewValue;
				}
			}
		}
		
		/// <summary>
		/// Registers parameter descriptors for a shader that exists in this build but is not yet
		/// known to ShaderManager. If the shader is already registered, or Shader.Find cannot
		/// locate it locally, the message has no effect. One property is made per parameter name,
		/// with a null value and a type taken from ParameterTypes at the same position.
		/// </summary>
		private void HandleIncomingAddShaderParametersMessage(NetAddShaderParametersMessage netMsg)
		{
			ShaderHolder shaderHolder = ShaderManager.instance.FindShader(netMsg.ShaderName);
			if (shaderHolder == null)
			{
				Shader local = Shader.Find(netMsg.ShaderName);
				if (local != null)
				{
					ShaderHolder.ShaderProperty[] properties = new ShaderHolder.ShaderProperty[netMsg.ParameterNames.Length];
					for (int index = 0; index < netMsg.ParameterNames.Length; index++)
					{
						if (netMsg.ParameterTypes[index] == NetMessage.ENetMaterialParameterType.Float)
						{
							properties[index] = new ShaderHolder.ShaderProperty(netMsg.ParameterNames[index], ShaderHolder.ShaderPropType.Float, null);
						} 
						else if (netMsg.ParameterTypes[index] == NetMessage.ENetMaterialParameterType.Vector)
						{
							properties[index] = new ShaderHolder.ShaderProperty(netMsg.ParameterNames[index], ShaderHolder.ShaderPropType.Vector, null);
						}
						else if (netMsg.ParameterTypes[index] == NetMessage.ENetMaterialParameterType.Color)
						{
							properties[index] = new ShaderHolder.ShaderProperty(netMsg.ParameterNames[index], ShaderHolder.ShaderPropType.Color, null);
						}
						else if (netMsg.ParameterTypes[index] == NetMessage.ENetMaterialParameterType.TexEnv)
						{
							properties[index] = new ShaderHolder.ShaderProperty(netMsg.ParameterNames[index], ShaderHolder.ShaderPropType.TexEnv, null);
						}
						else if (netMsg.ParameterTypes[index] == NetMessage.ENetMaterialParameterType.TexScale)
						{
							properties[index] = new ShaderHolder.ShaderProperty(netMsg.ParameterNames[index], ShaderHolder.ShaderPropType.TexScale, null);
						}
						else if (netMsg.ParameterTypes[index] == NetMessage.ENetMaterialParameterType.TexOffset)
						{
							properties[index] = new ShaderHolder.ShaderProperty(netMsg.ParameterNames[index], ShaderHolder.ShaderPropType.TexOffset, null);
						}
					}
					
					// Later messages naming this shader now find it through FindShader and are
					// skipped.
					ShaderManager.instance.Add(netMsg.ShaderName, new ShaderHolder(local, properties));
				}
			}
		}
		
		/// <summary>
		/// Sets one property value on a material holder, which must be in UpdatedHolders and have
		/// both a material and a property array. The loop doubles as a bounds check, so an index
		/// outside the array changes nothing. The value is written only when the message type
		/// equals the local property type, and a mismatch is ignored silently. For example, index 3
		/// with a Float message writes only if property 3 is a Float.
		/// </summary>
		private void HandleIncomingMaterialMessage(NetUpdateMaterialMessage netMsg)
		{
			MaterialHolder holder = mSceneSynchronizer.UpdatedHolders.Find(x => { return x.InstanceID == netMsg.InstanceID && x.ObjectType==Holder.EObjectType.MaterialObject;}) as MaterialHolder;
			if (holder != null)
			{
				if (holder.MaterialPropertys == null)
				{
					return;
				}
				
				if (holder.material != null && holder.MaterialPropertys != null)
				{
					for (System.Int32 index = 0; index < holder.MaterialPropertys.Length; index++)
					{
						// Find parameter
						if (netMsg.ParameterIndex == index )
						{
							if (netMsg.ParameterType == NetMessage.ENetMaterialParameterType.Float &&
							    holder.MaterialPropertys[index].Type == ShaderHolder.ShaderPropType.Float)
							{
								holder.MaterialPropertys[index].Value = netMsg.Value;
							}
							else if (netMsg.ParameterType == NetMessage.ENetMaterialParameterType.Vector &&
							         holder.MaterialPropertys[index].Type == ShaderHolder.ShaderPropType.Vector)
							{
								holder.MaterialPropertys[index].Value = netMsg.Value;
							}
							else if (netMsg.ParameterType == NetMessage.ENetMaterialParameterType.Color &&
							         holder.MaterialPropertys[index].Type == ShaderHolder.ShaderPropType.Color)
							{
								holder.MaterialPropertys[index].Value = netMsg.Value;
							}
							else if (netMsg.ParameterType == NetMessage.ENetMaterialParameterType.TexEnv &&
							         holder.MaterialPropertys[index].Type == ShaderHolder.ShaderPropType.TexEnv)
							{
								holder.MaterialPropertys[index].Value = netMsg.Value;
							}
							else if (netMsg.ParameterType == NetMessage.ENetMaterialParameterType.TexScale &&
							         holder.MaterialPropertys[index].Type == ShaderHolder.ShaderPropType.TexScale)
							{
								holder.MaterialPropertys[index].Value = netMsg.Value;
							}
							else if (netMsg.ParameterType == NetMessage.ENetMaterialParameterType.TexOffset &&
							         holder.MaterialPropertys[index].Type == ShaderHolder.ShaderPropType.TexOffset)
							{
								holder.MaterialPropertys[index].Value = netMsg.Value;
							}
							
							// Stops at the matching index whether or not the value was written.
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts loading a shader asset bundle from bytes the client sent and queues it with
		/// property descriptors built from the message. The load is asynchronous, so nothing is
		/// applied here; UpdatePendingShaders finishes the work on a later message-handling call.
		/// Parameter types outside the six listed default to Float instead of leaving an empty
		/// slot.
		/// </summary>
		private void HandleIncomingSwapShaderMessage(NetSwapShaderMessage netMsg)
		{			
			Debug.Log("Handling NetSwapShaderMessage");
			
			AssetBundleCreateRequest bundle = AssetBundle.CreateFromMemory(netMsg.BundleBytes);
			if (bundle != null)
			{
				Debug.Log("Bundle created from memory");
				
				ShaderHolder.ShaderProperty[] properties = new ShaderHolder.ShaderProperty[netMsg.ParameterNames.Length];
				for (int index = 0; index < netMsg.ParameterNames.Length; index++)
				{
					ShaderHolder.ShaderPropType shaderProperty = ShaderHolder.ShaderPropType.Float;
					if (netMsg.ParameterTypes[index] == NetMessage.ENetMaterialParameterType.Float)
					{
						shaderProperty = ShaderHolder.ShaderPropType.Float;
					}
					else if (netMsg.ParameterTypes[index] == NetMessage.ENetMaterialParameterType.Color)
					{
						shaderProperty = ShaderHolder.ShaderPropType.Color;
					}
					else if (netMsg.ParameterTypes[index] == NetMessage.ENetMaterialParameterType.TexEnv)
					{
						shaderProperty = ShaderHolder.ShaderPropType.TexEnv;
					}
					else if (netMsg.ParameterTypes[index] == NetMessage.ENetMaterialParameterType.TexOffset)
					{
						shaderProperty = ShaderHolder.ShaderPropType.TexOffset;
					}
					else if (netMsg.ParameterTypes[index] == NetMessage.ENetMaterialParameterType.TexScale)
					{
						shaderProperty = ShaderHolder.ShaderPropType.TexScale;
					}
					else if (netMsg.ParameterTypes[index] == NetMessage.ENetMaterialParameterType.Vector)
					{
						shaderProperty = ShaderHolder.ShaderPropType.Vector;
					}
					
					properties[index] = new ShaderHolder.ShaderProperty(netMsg.ParameterNames[index], shaderProperty, null);
				}
				
				// Queued at the tail, so bundles are finished strictly in the order they arrived.
				mPendingShaderBundles.Add( 
					new ShaderAssetBundle { bundle=bundle, properties=properties});
			}			
		}
		
		/// <summary>
		/// Handles at most one bundle per call, and only the oldest: while it is still loading,
		/// later bundles wait even if they have finished. Once done, the bundle leaves the queue
		/// whether or not it produced a shader. A valid shader is registered with ShaderManager,
		/// and then every material holder in both holder lists whose shader name matches receives
		/// the new shader and properties.
		/// </summary>
		private void UpdatePendingShaders()
		{
			if (mPendingShaderBundles.Count > 0)
			{
				ShaderAssetBundle pendingShader = mPendingShaderBundles[0];
				if (pendingShader.bundle.isDone == true)
				{
					Debug.Log("Bundle loaded");
					
					mPendingShaderBundles.RemoveAt(0);
					
					AssetBundle bundle = pendingShader.bundle.assetBundle;
					if (bundle != null)
					{
						Debug.Log("Bundle is valid");
						
						// The shader must be the bundle's main asset. Any other asset type is
						// skipped, but the bundle is still unloaded below.
						Shader shader = bundle.mainAsset as Shader;
						if (shader != null)
						{
							Debug.Log("Shader " + shader.name + " loaded");
							
							ShaderManager.instance.UpdateShader(shader.name, shader, pendingShader.properties);
							
							// Update any materials using this shader
							foreach(Holder holder in mSceneSynchronizer.NewHolders)
							{
								MaterialHolder matHolder = holder as MaterialHolder;
								if (matHolder != null && 
								    matHolder.ShaderName == shader.name)
								{
									matHolder.ShaderUpdated(shader, pendingShader.properties);
								}
							}
									
							foreach(Holder holder in mSceneSynchronizer.UpdatedHolders)
							{
								MaterialHolder matHolder = holder as MaterialHolder;
								if (matHolder != null && 
								    matHolder.ShaderName == shader.name)
								{
									matHolder.ShaderUpdated(shader, pendingShader.properties);
								}
							}
						}
						
						// Passing false frees the bundle's own data but keeps the objects loaded
						// from it, so the shader stays usable.
						bundle.Unload(false);
					}
				}
			}
		}
		
		/// <summary>
		/// Unity log callback. While a client is connected, each entry goes out with its stack
		/// trace and its LogType as an int; entries logged while no client is connected are
		/// dropped, not queued.
		/// </summary>
		void HandleLog(string logString, string stackTrace, LogType type)
		{
			if (mNetworkManagerServer.Connected)
			{
				NetMessage logMessage = new NetLogMessage(logString, stackTrace, (int)type);
				
				mNetworkManagerServer.SendMessage(logMessage);
			}
		}
	}
}
