/*
 * Defines the wire format shared by every message: a 4-byte size, a 4-byte action code, then a
 * payload that each subclass adds. Subclass constructors add their payload bytes to mSize, which
 * the base constructor starts at 8. DecodeMessage peeks at the header, creates the matching
 * subclass and lets its Decode read the header and payload from the same position. Encode checks
 * capacity once and writes the header before a subclass appends its fields. The static helpers go
 * through BitConverter, so byte order is the host's, and each advances pos by exactly the bytes it
 * read or wrote.
 */
using System.Text;
using System;

namespace RemoteBrain.Network.NetMessages
{
    public class NetMessage
    {
        public enum ENetGameObjectUpdateType : int
        {
            Parent = 0,
            Name,
            Active,
            Position,
            Rotation,
            Scale,
            RendererType,
            RendererEnabled,
            CastShadows,
            ReceiveShadows,
            BoundsMin,
            BoundsMax,
            CameraType,
            CameraEnbaled,
            FieldOfView,
            Near,
            Far
        };

        public enum ENetMaterialParameterType : int
        {
            Float,
            Vector,
            Color,
            TexEnv,
            TexScale,
            TexOffset
        };

        /// <summary>
        /// Actions travel as their int value in the header, numbered from Handshake at 0 to Log at
        /// 15, so inserting or reordering members changes the codes both ends must agree on.
        /// </summary>
        public enum ENetAction : int
        {
            Handshake,
            KeepAlive,
            AddGameObject,
            AddMaterial,
            AddShaderParams,
            AddTrigger,
            UpdateTrigger,
            RemoveTrigger,
            UpdateGameObject,
            UpdateMaterial,
            UpdateMaterailShader,
            SwapShader,
            RemoveGameObject,
            RemoveMaterial,
            Trigger,
            Log,
        }

        /// <summary>
        /// Only the size prefix: DecodeMessage needs these 4 bytes to learn how long the whole
        /// message is.
        /// </summary>
        public static int BaseSize
        {
            get
            {
                // mSize: int | 4 bytes
                return 4;
            }
        }

        public int Size
        {
            get
            {
                return mSize;
            }
        }

        /// <summary>
        /// Total message length including the 8-byte header; it is the first field on the wire.
        /// </summary>
        protected int mSize;
        protected ENetAction mNetAction;

        /// <summary>
        /// Runs before every subclass constructor, so their += adds the payload to the header's 8
        /// bytes.
        /// </summary>
        protected NetMessage()
        {
            // mSize: int | 4 bytes
            // mNetAction: int | 4 bytes
            mSize = 8;
        }

        /// <summary>
        /// Returns null without moving pos when the buffer is empty, too short for the size prefix,
        /// or holds less than the announced size, so a caller can retry at the same pos once more
        /// bytes arrive. totalSize is the end index of valid data, not a count after pos. With pos
        /// 90, totalSize 100 and size 12, only 10 bytes remain and null is returned.
        /// </summary>
        public static NetMessage DecodeMessage(byte[] bytes, ref int pos, int totalSize)
        {
            if(totalSize == 0 || totalSize - pos < BaseSize)
            {
                return null;
            }

            NetMessage ret = null;

            // mSize: int | 4 bytes
            int size = BitConverter.ToInt32(bytes, pos);

            // A size below 8 cannot hold the header and gets the same null result as an incomplete
            // message.
            if(size >= 8 && totalSize - pos >= size) 
            { 
            // mNetAction: int | 4 bytes
            int netAction = BitConverter.ToInt32(bytes, pos + 4);
                // The default branch also catches any int outside the enum, which yields null with
                // pos unchanged.
                switch((ENetAction)netAction)
                {
                    case ENetAction.Handshake:
                        ret = new NetHandshakeMessage();
                        break;
                    case ENetAction.AddGameObject:
                        ret = new NetAddGameObjectMessage();
                        break;
                    case ENetAction.AddMaterial:
                        ret = new NetAddMaterialMessage();
                        break;
                    case ENetAction.AddShaderParams:
                        ret = new NetAddShaderParametersMessage();
                        break;
                    case ENetAction.AddTrigger:
                        ret = new NetAddTriggerMessage();
                        break;
                    case ENetAction.UpdateTrigger:
                        ret = new NetUpdateTriggerMessage();
                        break;
                    case ENetAction.RemoveTrigger:
                        ret = new NetRemoveTriggerMessage();
                        break;
                    case ENetAction.UpdateGameObject:
                        ret = new NetUpdateGameObjectMessage();
                        break;
                    case ENetAction.UpdateMaterial:
                        ret = new NetUpdateMaterialMessage();
                        break;
                    case ENetAction.UpdateMaterailShader:
                        ret = new NetUpdateMaterialShaderMessage();
                        break;
                    case ENetAction.SwapShader:
                        ret = new NetSwapShaderMessage();
                        break;
                    case ENetAction.RemoveGameObject:
                        ret = new NetRemoveGameObjectMessage();
                        break;
                    case ENetAction.RemoveMaterial:
                        ret = new NetRemoveMaterialMessage();
                        break;
                    case ENetAction.KeepAlive:
                        ret = new NetKeepAliveMessage();
                        break;
                    case ENetAction.Trigger:
                        ret = new NetTriggerMessage();
                        break;
                    case ENetAction.Log:
                        ret = new NetLogMessage();
                        break;

                    default:
                        return null;
                }

                // Decode/Encode might crash if bytes array is different from actual message
                if(ret.Decode(bytes, ref pos) == false)
                {
                    // When Decode fails, pos may already have moved past part of the message.
                    return null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads the header again from pos, because DecodeMessage only peeked at it. It always
        /// returns true; subclasses call it first and stop if it fails.
        /// </summary>
        protected virtual bool Decode(byte[] bytes, ref int pos)
        {
            // size: int | 4 bytes
            // netAction: int | 4 bytes
            mSize = DecodeInt(bytes, ref pos);
            mNetAction = (ENetAction)DecodeInt(bytes, ref pos);
            return true;
        }

        public virtual bool Encode(byte[] bytes, ref int pos)
        {
            // Checks the whole message against the remaining buffer before writing anything, so a
            // false return leaves both bytes and pos untouched.
            if(bytes.Length - pos < mSize)
            {
                return false;
            }

            // size: int | 4 bytes
            // netAction: int | 4 bytes
            EncodeInt(bytes, ref pos, mSize);
            EncodeInt(bytes, ref pos, (int)mNetAction);
            return true;
        }

        protected static bool DecodeBool(byte[] bytes, ref int pos)
        {
            // Reads one byte, and any nonzero value decodes as true.
            bool ret = BitConverter.ToBoolean(bytes, pos);
            pos += 1;
            return ret;
        }

        protected static void EncodeBool(byte[] bytes, ref int pos, bool value)
        {
            // GetBytes of a bool yields a single byte, matching DecodeBool's one-byte step.
            var arr = BitConverter.GetBytes(value);
            Buffer.BlockCopy(arr, 0, bytes, pos, arr.Length);
            pos += arr.Length;
        }

        /// <summary>
        /// Reads four bytes in host byte order; BitConverter throws if fewer than four remain after
        /// pos.
        /// </summary>
        protected static int DecodeInt(byte[] bytes, ref int pos)
        {
            int ret = BitConverter.ToInt32(bytes, pos);
            pos += 4;
            return ret;
        }

        protected static void EncodeInt(byte[] bytes, ref int pos, int value)
        {
            var arr = BitConverter.GetBytes(value);
            Buffer.BlockCopy(arr, 0, bytes, pos, arr.Length);
            pos += arr.Length;
        }

        protected static uint DecodeUInt(byte[] bytes, ref int pos)
        {
            uint ret = BitConverter.ToUInt32(bytes, pos);
            pos += 4;
            return ret;
        }

        protected static void EncodeUInt(byte[] bytes, ref int pos, uint value)
        {
            var arr = BitConverter.GetBytes(value);
            Buffer.BlockCopy(arr, 0, bytes, pos, arr.Length);
            pos += arr.Length;
        }

        protected static Int64 DecodeInt64(byte[] bytes, ref int pos)
        {
            Int64 ret = BitConverter.ToInt64(bytes, pos);
            pos += 8;
            return ret;
        }

        protected static void EncodeInt64(byte[] bytes, ref int pos, Int64 value)
        {
            var arr = BitConverter.GetBytes(value);
            Buffer.BlockCopy(arr, 0, bytes, pos, arr.Length);
            pos += arr.Length;
        }

        protected static float DecodeFloat(byte[] bytes, ref int pos)
        {
            float ret = BitConverter.ToSingle(bytes, pos);
            pos += 4;
            return ret;
        }

        protected static void EncodeFloat(byte[] bytes, ref int pos, float value)
        {
            var arr = BitConverter.GetBytes(value);
            Buffer.BlockCopy(arr, 0, bytes, pos, arr.Length);
            pos += arr.Length;
        }

        protected static double DecodeDouble(byte[] bytes, ref int pos)
        {
            double ret = BitConverter.ToDouble(bytes, pos);
            pos += 8;
            return ret;
        }

        protected static void EncodeDouble(byte[] bytes, ref int pos, double value)
        {
            var arr = BitConverter.GetBytes(value);
            Buffer.BlockCopy(arr, 0, bytes, pos, arr.Length);
            pos += arr.Length;
        }

        /// <summary>
        /// The length prefix counts UTF-8 bytes, not characters. A negative length, or one past the
        /// end of the buffer, throws ArgumentOutOfRangeException, which DecodeMessage does not
        /// catch.
        /// </summary>
        protected static string DecodeString(byte[] bytes, ref int pos)
        {
            int bytesSize = DecodeInt(bytes, ref pos);
            if(bytesSize < 0 || bytesSize > bytes.Length - pos)
            {
                throw new ArgumentOutOfRangeException("bytes");
            }
            var ret = Encoding.UTF8.GetString(bytes, pos, bytesSize);
            pos += bytesSize;
            return ret;
        }

        /// <summary>
        /// Counts UTF-8 bytes, which is what EncodeString writes after its length prefix: "é"
        /// counts 2, not 1. Size sums add 4 plus this value for each string.
        /// </summary>
        protected static int StringSize(string value)
        {
            return Encoding.UTF8.GetByteCount(value);
        }

        /// <summary>
        /// Writes the byte length before the bytes, the layout DecodeString expects.
        /// </summary>
        protected static void EncodeString(byte[] bytes, ref int pos, string value)
        {
            var arr = Encoding.UTF8.GetBytes(value);
            EncodeInt(bytes, ref pos, arr.Length);
            Buffer.BlockCopy(arr, 0, bytes, pos, arr.Length);
            pos += arr.Length;
        }

        /// <summary>
        /// A length of 0 returns null, so an empty array written by EncodeBytes reads back as null;
        /// lengths out of range throw, as in DecodeString.
        /// </summary>
        protected static byte[] DecodeBytes(byte[] bytes, ref int pos)
        {
            int bytesSize = DecodeInt(bytes, ref pos);
            byte[] ret = null;
            if(bytesSize < 0 || bytesSize > bytes.Length - pos)
            {
                throw new ArgumentOutOfRangeException("bytes");
            }
            if(bytesSize > 0)
            {
                ret = new byte[bytesSize];
                Buffer.BlockCopy(bytes, pos, ret, 0, bytesSize);
                pos += bytesSize;
            }
            return ret;
        }
        
        protected static void EncodeBytes(byte[] bytes, ref int pos, byte[] value)
        {
            // Null and empty both become a zero length with no bytes after it.
            if(value == null || value.Length == 0)
            {
                EncodeInt(bytes, ref pos, 0);
                return;
            }
            EncodeInt(bytes, ref pos, value.Length);
            Buffer.BlockCopy(value, 0, bytes, pos, value.Length);
            pos += value.Length;
        }
    }
}
