/*
 * Carries one material parameter change as a message of action UpdateMaterial: an instance ID, a
 * parameter index, a parameter type, and a value whose runtime type depends on that parameter
 * type. The parameterised constructor adds the payload size for the chosen type to mSize. Encode
 * writes the three integers and then the value, and Decode reads them back in the same order,
 * rebuilding the value as a float, Vector4, Color, string or Vector2. The three switches must list
 * the same types with the same byte layouts.
 */
using System;
using UnityEngine;

namespace RemoteBrain.Network.NetMessages
{
    public class NetUpdateMaterialMessage : NetMessage
    {
        #region Property

        /// <summary>
        /// 实例ID
        /// </summary>
        private int mInstanceID = 0;
        public int InstanceID
        {
            get { return mInstanceID; }
        }


        /// <summary>
        /// 材质参数索引
        /// </summary>
        private int mParameterIndex = 0;
        public int ParameterIndex
        {
            get { return mParameterIndex; }
        }


        /// <summary>
        /// 材质参数类型
        /// </summary>
        private ENetMaterialParameterType mParameterType = ENetMaterialParameterType.Float;
        public ENetMaterialParameterType ParameterType
        {
            get { return mParameterType; }
        }


        /// <summary>
        /// 参数值
        /// </summary>
        private object mValue = null;
        /// <summary>
        /// Holds a boxed float for Float, a Vector4 for Vector, a Color for Color, a string for
        /// TexEnv, and a Vector2 for TexScale and TexOffset. Encode unboxes it with a direct cast,
        /// so a value of any other type, such as a boxed double for Float, throws
        /// InvalidCastException.
        /// </summary>
        public object Value
        {
            get { return mValue; }
        }

        #endregion


        public NetUpdateMaterialMessage() : base()
        {
            mNetAction = ENetAction.UpdateMaterial;
        }

        public NetUpdateMaterialMessage(int instanceID, int parameterIndex, ENetMaterialParameterType parameterType, object value) : base()
        {
            // 处理消息长度
            mSize += (sizeof(Int32) * 3);

            // The three Int32 fields take 12 bytes, and the payload adds 4 for Float, 16 for
            // Vector and Color, and 8 for TexScale and TexOffset. So a Color update adds 28 bytes
            // in all and a TexOffset update adds 20, while a type not listed adds only the 12.
            switch (parameterType)
            {
                case ENetMaterialParameterType.Float:
                    {
                        mSize += sizeof(float);
                    }
                    break;

                case ENetMaterialParameterType.Vector:
                    {
                        mSize += (sizeof(float) * 4);
                    }
                    break;

                case ENetMaterialParameterType.Color:
                    {
                        mSize += (sizeof(float) * 4);
                    }
                    break;

                case ENetMaterialParameterType.TexEnv:
                    {
                        // 4是一个参数长度
                        string texEnv = (string)value;
                        // The value must already be a string here; any other type throws
                        // InvalidCastException before a single field of the message is stored.
                        mSize += (sizeof(Int32) + StringSize(texEnv));
                    }
                    break;

                case ENetMaterialParameterType.TexScale:
                    {
                        mSize += (sizeof(float) * 2);
                    }
                    break;

                case ENetMaterialParameterType.TexOffset:
                    {
                        mSize += (sizeof(float) * 2);
                    }
                    break;
            }

            mNetAction = ENetAction.UpdateMaterial;
            mInstanceID = instanceID;
            mParameterIndex = parameterIndex;
            mParameterType = parameterType;
            mValue = value;
        }

        /// <summary>
        /// The base header is decoded first and advances pos; if that fails, none of this message's
        /// fields are read.
        /// </summary>
        protected override bool Decode(byte[] bytes, ref int pos)
        {
            if (!base.Decode(bytes, ref pos))
            {
                return false;
            }

            // 解析实例ID
            mInstanceID = DecodeInt(bytes, ref pos);

            // 解析参数索引
            mParameterIndex = DecodeInt(bytes, ref pos);

            // 解析参数类型
            mParameterType = (ENetMaterialParameterType)DecodeInt(bytes, ref pos);

            // The type is read before the value and decides how many bytes follow. An unlisted
            // type leaves mValue as it was and pos just past the type, and Decode still returns
            // true.
            switch (mParameterType)
            {
                case ENetMaterialParameterType.Float:
                    {
                        mValue = DecodeFloat(bytes, ref pos);
                    }
                    break;

                case ENetMaterialParameterType.Vector:
                    {
                        // C# evaluates constructor arguments left to right, so the four
                        // DecodeFloat calls fill x, y, z and w in the same order Encode writes
                        // them.
                        mValue = new Vector4(DecodeFloat(bytes, ref pos),
                            DecodeFloat(bytes, ref pos),
                            DecodeFloat(bytes, ref pos),
                            DecodeFloat(bytes, ref pos));
                    }
                    break;

                case ENetMaterialParameterType.Color:
                    {
                        // The same left-to-right evaluation yields r, g, b and a, matching the
                        // order Encode writes them.
                        mValue = new Color(DecodeFloat(bytes, ref pos),
                            DecodeFloat(bytes, ref pos),
                            DecodeFloat(bytes, ref pos),
                            DecodeFloat(bytes, ref pos));
                    }
                    break;

                case ENetMaterialParameterType.TexEnv:
                    {
                        mValue = DecodeString(bytes, ref pos);
                    }
                    break;

                case ENetMaterialParameterType.TexScale:
                    {
                        mValue = new Vector2(DecodeFloat(bytes, ref pos),
                            DecodeFloat(bytes, ref pos));
                    }
                    break;

                case ENetMaterialParameterType.TexOffset:
                    {
                        mValue = new Vector2(DecodeFloat(bytes, ref pos),
                            DecodeFloat(bytes, ref pos));
                    }
                    break;
            }

            return true;
        }

        public override bool Encode(byte[] bytes, ref int pos)
        {
            if (!base.Encode(bytes, ref pos))
            {
                return false;
            }

            // 编码实例ID
            EncodeInt(bytes, ref pos, mInstanceID);

            // 编码参数索引
            EncodeInt(bytes, ref pos, mParameterIndex);

            // 编码参数类型
            EncodeInt(bytes, ref pos, (int)mParameterType);

            // Each case writes exactly the bytes the constructor counted for that type; an
            // unlisted type writes nothing past the three integers.
            switch (mParameterType)
            {
                case ENetMaterialParameterType.Float:
                    {
                        // Unboxing needs mValue to be a boxed float exactly. A null mValue, as
                        // left by the parameterless constructor with its default Float type,
                        // throws here.
                        float data = (float)mValue;
                        EncodeFloat(bytes, ref pos, data);
                    }
                    break;

                case ENetMaterialParameterType.Vector:
                    {
                        Vector4 data = (Vector4)mValue;
                        EncodeFloat(bytes, ref pos, data.x);
                        EncodeFloat(bytes, ref pos, data.y);
                        EncodeFloat(bytes, ref pos, data.z);
                        EncodeFloat(bytes, ref pos, data.w);
                    }
                    break;

                case ENetMaterialParameterType.Color:
                    {
                        Color data = (Color)mValue;
                        EncodeFloat(bytes, ref pos, data.r);
                        EncodeFloat(bytes, ref pos, data.g);
                        EncodeFloat(bytes, ref pos, data.b);
                        EncodeFloat(bytes, ref pos, data.a);
                    }
                    break;

                case ENetMaterialParameterType.TexEnv:
                    {
                        string data = (string)mValue;
                        EncodeString(bytes, ref pos, data);
                    }
                    break;

                case ENetMaterialParameterType.TexScale:
                    {
                        Vector2 data = (Vector2)mValue;
                        EncodeFloat(bytes, ref pos, data.x);
                        EncodeFloat(bytes, ref pos, data.y);
                    }
                    break;

                case ENetMaterialParameterType.TexOffset:
                    {
                        Vector2 data = (Vector2)mValue;
                        EncodeFloat(bytes, ref pos, data.x);
                        EncodeFloat(bytes, ref pos, data.y);
                    }
                    break;
            }

            return true;
        }
    }
}
