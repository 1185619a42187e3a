/*
 * Carries an instance ID and a shader name as an UpdateMaterailShader action on top of the network
 * message base. The full constructor adds these fields to the message size. Encode and Decode
 * handle the base fields, then the int, then the string, and both must keep that order so the
 * bytes line up.
 */
using System;

namespace RemoteBrain.Network.NetMessages
{
    public class NetUpdateMaterialShaderMessage : NetMessage
    {
        #region Property

        /// <summary>
        /// 更改的实例ID
        /// </summary>
        private int mInstanceID = 0;
        public int InstanceID
        {
            get { return mInstanceID; }
        }


        /// <summary>
        /// 着色器名字
        /// </summary>
        private string mShaderName;
        public string ShaderName
        {
            get { return mShaderName; }
        }

        #endregion


        /// <summary>
        /// Used to receive a message: the ID stays 0 and the name stays null until Decode runs.
        /// </summary>
        public NetUpdateMaterialShaderMessage() : base()
        {
            mNetAction = ENetAction.UpdateMaterailShader;
        }

        /// <summary>
        /// Adds two Int32 widths plus StringSize(shaderName) to the base size, so 8 bytes plus
        /// whatever the name takes.
        /// </summary>
        public NetUpdateMaterialShaderMessage(int instanceID, string shaderName) : base()
        {
            // 处理消息长度
            mSize += (sizeof(Int32) * 2 + StringSize(shaderName));
            mNetAction = ENetAction.UpdateMaterailShader;
            mInstanceID = instanceID;
            mShaderName = shaderName;
        }

        protected override bool Decode(byte[] bytes, ref int pos)
        {
            // Stops when the base header fails, before reading the ID or the name.
            if (!base.Decode(bytes, ref pos))
            {
                return false;
            }

            // 解析实例ID
            mInstanceID = DecodeInt(bytes, ref pos);

            // 解析着色器名称
            mShaderName = DecodeString(bytes, ref pos);

            return true;
        }

        public override bool Encode(byte[] bytes, ref int pos)
        {
            // Returns false from a failed base encode before any of this message's own fields are
            // written.
            if (!base.Encode(bytes, ref pos))
            {
                return false;
            }
            // 编码实例ID
            EncodeInt(bytes, ref pos, mInstanceID);

            // 编码着色器名称
            EncodeString(bytes, ref pos, mShaderName);

            return true;
        }
    }
}
