/*
 * Message carrying a log line, its stack trace and an int log type. The receive constructor leaves
 * the fields for Decode. The send constructor fills them and adds their sizes. Encode and Decode
 * keep the same order: log string, stack trace, then type.
 */
using UnityEngine;

namespace RemoteBrain
{
	namespace Network
	{
		namespace NetMessages
		{
			public class NetLogMessage : NetMessage
			{
				private string mLogString;
				private string mStackTrace;
				private int mLogType;
				
				public string logString { get { return mLogString; } }
				public string stackTrace { get { return mStackTrace; } }
				public int logType { get { return mLogType; } }

				// Used to create message.
				public NetLogMessage() { mNetAction = ENetAction.Log; }

				// Used to send message.
				public NetLogMessage(string logString, string stackTrace, int logType)
				{
					// Extends the base size by both strings and the int.
					mSize += 8 + StringSize(logString) + StringSize(stackTrace) + 4;
					
					mNetAction = ENetAction.Log;
					
					mLogString = logString;
					mStackTrace = stackTrace;
					mLogType = logType;
				}

				protected override bool Decode(byte[] bytes, ref int pos)
				{
					// Stops before reading any field if the base part fails to decode.
					if( !base.Decode(bytes, ref pos) )
						return false;

					mLogString = DecodeString(bytes, ref pos);
					mStackTrace = DecodeString(bytes, ref pos);
					mLogType = DecodeInt(bytes, ref pos);
					
					return true;
				}
				
				public override bool Encode(byte[] bytes, ref int pos)
				{
					if( !base.Encode(bytes, ref pos) )
						return false;

					EncodeString(bytes, ref pos, mLogString);
					EncodeString(bytes, ref pos, mStackTrace);
					EncodeInt(bytes, ref pos, mLogType);
					
					return true;
				}
			}
		}
	}
}
