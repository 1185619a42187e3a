/*
 * Message that changes one property of a game object. It carries the instance ID, the update type
 * and a value whose wire form depends on that type: an int, a string, a bool, a float, or three
 * floats for a Vector3. The send constructor adds bytes for the chosen form. Decode uses the type
 * it just read to pick the matching reader, so Encode, Decode and the size switch must group the
 * types the same way. Any update type outside these groups gets no value on the wire, and Decode
 * leaves NewValue null.
 */
using UnityEngine;

namespace RemoteBrain
{
	namespace Network
	{
		namespace NetMessages
		{
			public class NetUpdateGameObjectMessage : NetMessage
			{
				private int mInstanceID;
				private ENetGameObjectUpdateType mUpdateType;
				private object mNewValue;

				public int InstanceID { get { return mInstanceID; } }
				public ENetGameObjectUpdateType UpdateType { get { return mUpdateType; } }
				public object NewValue { get { return mNewValue; } }

				// Used to create message.
				public NetUpdateGameObjectMessage() { mNetAction = ENetAction.UpdateGameObject; }

				// Used to send message.
				public NetUpdateGameObjectMessage(int instanceID, ENetGameObjectUpdateType updateType, object newValue)
				{
					// The 8 bytes are for the two ints always written: the instance ID and the
					// update type.
					mSize += 8;

					// Types not listed add nothing, and Encode writes nothing for them either.
					switch( updateType )
					{
						case ENetGameObjectUpdateType.Parent:
						case ENetGameObjectUpdateType.RendererType:
						case ENetGameObjectUpdateType.CameraType:
							mSize += 4;
							break;
						case ENetGameObjectUpdateType.Name:
							// The name case adds 4 bytes on top of the string size.
							mSize += 4 + StringSize((string)newValue);
							break;
						case ENetGameObjectUpdateType.Active:
						case ENetGameObjectUpdateType.RendererEnabled:
						case ENetGameObjectUpdateType.CastShadows:
						case ENetGameObjectUpdateType.ReceiveShadows:
						case ENetGameObjectUpdateType.CameraEnbaled:
							mSize += 1;
							break;
						case ENetGameObjectUpdateType.FieldOfView:
						case ENetGameObjectUpdateType.Near:
						case ENetGameObjectUpdateType.Far:
							mSize += 4;
							break;
						case ENetGameObjectUpdateType.Position:
						case ENetGameObjectUpdateType.Rotation:
						case ENetGameObjectUpdateType.Scale:
						case ENetGameObjectUpdateType.BoundsMin:
						case ENetGameObjectUpdateType.BoundsMax:
							// 12 bytes for the three floats of a Vector3.
							mSize += 12;
							break;
					}

					mNetAction = ENetAction.UpdateGameObject;

					mInstanceID = instanceID;
					mUpdateType = updateType;
					// newValue must be a boxed value of exactly the type its group expects, for
					// example float for Near, not double. Otherwise the unboxing casts in Encode
					// throw InvalidCastException.
					mNewValue = newValue;
				}

				protected override bool Decode(byte[] bytes, ref int pos)
				{
					if( !base.Decode(bytes, ref pos) )
						return false;

					mInstanceID = DecodeInt(bytes, ref pos);
					// The type is sent as an int and cast back here. Its value decides how many
					// bytes follow.
					mUpdateType = (ENetGameObjectUpdateType)DecodeInt(bytes, ref pos);

					if( mUpdateType == ENetGameObjectUpdateType.Parent ||
						mUpdateType == ENetGameObjectUpdateType.RendererType ||
						mUpdateType == ENetGameObjectUpdateType.CameraType )
					{
						mNewValue = DecodeInt(bytes, ref pos);
					}
					else if( mUpdateType == ENetGameObjectUpdateType.Name )
					{
						mNewValue = DecodeString(bytes, ref pos);
					}
					else if( mUpdateType == ENetGameObjectUpdateType.Active ||
					         mUpdateType == ENetGameObjectUpdateType.RendererEnabled ||
					         mUpdateType == ENetGameObjectUpdateType.CastShadows ||
					         mUpdateType == ENetGameObjectUpdateType.ReceiveShadows ||
							 mUpdateType == ENetGameObjectUpdateType.CameraEnbaled )
					{
						mNewValue = DecodeBool(bytes, ref pos);
					}
					else if( mUpdateType == ENetGameObjectUpdateType.FieldOfView ||
					         mUpdateType == ENetGameObjectUpdateType.Near ||
					         mUpdateType == ENetGameObjectUpdateType.Far )
					{
						mNewValue = DecodeFloat(bytes, ref pos);
					}
					else if( mUpdateType == ENetGameObjectUpdateType.Position ||
					         mUpdateType == ENetGameObjectUpdateType.Rotation ||
					         mUpdateType == ENetGameObjectUpdateType.Scale || 
							 mUpdateType == ENetGameObjectUpdateType.BoundsMin ||
					         mUpdateType == ENetGameObjectUpdateType.BoundsMax )
					{
						// C# evaluates the arguments left to right, so x, y and z are read in the
						// order Encode writes them.
						mNewValue = new Vector3(DecodeFloat(bytes, ref pos), DecodeFloat(bytes, ref pos), DecodeFloat(bytes, ref pos));
					}

					return true;
				}
				
				public override bool Encode(byte[] bytes, ref int pos)
				{
					if( !base.Encode(bytes, ref pos) )
						return false;
					
					EncodeInt(bytes, ref pos, mInstanceID);

					// The update type is written before the value so that Decode can choose the
					// value's reader.
					EncodeInt(bytes, ref pos, (int)mUpdateType);
					
					if( mUpdateType == ENetGameObjectUpdateType.Parent ||
					    mUpdateType == ENetGameObjectUpdateType.RendererType ||
						mUpdateType == ENetGameObjectUpdateType.CameraType )
					{
						int value = (int)mNewValue;
						EncodeInt(bytes, ref pos, value);
					}
					else if( mUpdateType == ENetGameObjectUpdateType.Name )
					{
						string value = (string)mNewValue;
						EncodeString(bytes, ref pos, value);
					}
					else if( mUpdateType == ENetGameObjectUpdateType.Active ||
					         mUpdateType == ENetGameObjectUpdateType.RendererEnabled ||
					         mUpdateType == ENetGameObjectUpdateType.CastShadows ||
					         mUpdateType == ENetGameObjectUpdateType.ReceiveShadows ||
					         mUpdateType == ENetGameObjectUpdateType.CameraEnbaled )
					{
						bool value = (bool)mNewValue;
						EncodeBool(bytes, ref pos, value);
					}
					else if( mUpdateType == ENetGameObjectUpdateType.FieldOfView ||
					         mUpdateType == ENetGameObjectUpdateType.Near ||
					         mUpdateType == ENetGameObjectUpdateType.Far )
					{
						float value = (float)mNewValue;
						EncodeFloat(bytes, ref pos, value);
					}
					else if( mUpdateType == ENetGameObjectUpdateType.Position ||
					         mUpdateType == ENetGameObjectUpdateType.Rotation ||
					         mUpdateType == ENetGameObjectUpdateType.Scale ||
							 mUpdateType == ENetGameObjectUpdateType.BoundsMin ||
					         mUpdateType == ENetGameObjectUpdateType.BoundsMax )
					{
						// A Rotation is also sent as a Vector3, so the caller must pass a Vector3
						// and not a Quaternion.
						Vector3 value = (Vector3)mNewValue;
						EncodeFloat(bytes, ref pos, value.x);
						EncodeFloat(bytes, ref pos, value.y);
						EncodeFloat(bytes, ref pos, value.z);
					}
					
					return true;
				}
			}
		}
	}
}
