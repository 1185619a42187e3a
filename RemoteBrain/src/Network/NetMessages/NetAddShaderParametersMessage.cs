/*
 * Carries a shader name plus parallel lists of parameter names and material parameter types as a
 * message of action AddShaderParams. The parameterised constructor adds the encoded byte count to
 * mSize. Encode writes the name, one count, all names and then all types, and Decode reads them
 * back in that order, so the size sum, Encode and Decode must change together.
 */
using System;

namespace RemoteBrain.Network.NetMessages
{
    public class NetAddShaderParametersMessage : NetMessage
    {
        #region Property

        /// <summary>
        /// 着色器名字
        /// </summary>
        private string mShaderName;
        public string ShaderName
        {
            get { return mShaderName; }
        }


        /// <summary>
        /// 参数名称
        /// </summary>
        string[] mParameterNames;
        public string[] ParameterNames
        {
            get { return mParameterNames; }
        }


        /// <summary>
        /// 参数类型
        /// </summary>
        ENetMaterialParameterType[] mParameterTypes;
        public ENetMaterialParameterType[] ParameterTypes
        {
            get { return mParameterTypes; }
        }

        #endregion


        public NetAddShaderParametersMessage() : base()
        {
            mNetAction = ENetAction.AddShaderParams;
        }

        public NetAddShaderParametersMessage(string shaderName, string[] parameterNames, ENetMaterialParameterType[] parameterTypes)
        {
            // Each string counts as an Int32 plus StringSize; for names "a" and "bb" the total
            // added is 4+StringSize(shaderName) + 4 + (4+StringSize("a")) + (4+StringSize("bb")) +
            // 2*4.
            mSize += sizeof(Int32) + StringSize(shaderName);

            // 参数个数
            mSize += sizeof(Int32);

            // 参数名称
            foreach (string name in parameterNames)
            {
                mSize += (sizeof(Int32) + StringSize(name));
            }

            // 参数类型
            mSize += (parameterTypes.Length * sizeof(Int32));

            mNetAction = ENetAction.AddShaderParams;
            mShaderName = shaderName;
            mParameterNames = parameterNames;
            mParameterTypes = parameterTypes;
        }

        protected override bool Decode(byte[] bytes, ref int pos)
        {
            if (!base.Decode(bytes, ref pos))
            {
                return false;
            }

            // 解析着色器名称
            mShaderName = DecodeString(bytes, ref pos);

            // 参数个数
            int length = DecodeInt(bytes, ref pos);
            // Each parameter needs at least its four-byte type, so a count below zero or above the
            // remaining bytes divided by four is rejected; with 20 bytes left the largest accepted
            // count is 5. When this fails, the shader name has already been replaced.
            if (length < 0 || length > (bytes.Length - pos) / sizeof(Int32))
            {
                return false;
            }
            mParameterNames = new string[length];
            mParameterTypes = new ENetMaterialParameterType[length];

            // 参数名称
            for (int i = 0; i < length; i++)
            {
                mParameterNames[i] = DecodeString(bytes, ref pos);
            }

            // 参数类型
            for (int i = 0; i < length; i++)
            {
                mParameterTypes[i] = (ENetMaterialParameterType)DecodeInt(bytes, ref pos);
            }

            return true;
        }

        public override bool Encode(byte[] bytes, ref int pos)
        {
            if (!base.Encode(bytes, ref pos))
            {
                return false;
            }

            // 编码着色器名称
            EncodeString(bytes, ref pos, mShaderName);

            // 编码参数个数
            EncodeInt(bytes, ref pos, mParameterNames.Length);

            // 编码参数名称
            foreach(string name in mParameterNames)
            {
                EncodeString(bytes, ref pos, name);
            }

            // 编码参数类型
            foreach (ENetMaterialParameterType type in mParameterTypes)
            {
                // No separate count precedes the types, and Decode reads as many types as there
                // are names, so mParameterTypes must be as long as mParameterNames.
                EncodeInt(bytes, ref pos, (int)type);
            }

            return true;
        }
    }
}
