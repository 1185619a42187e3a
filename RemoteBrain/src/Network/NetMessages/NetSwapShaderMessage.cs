/*
 * Extends the add-shader-parameters message with an asset bundle byte payload and tags it as a
 * SwapShader action. Encode and Decode handle the base class fields first and then the bundle
 * bytes. Both sides must keep that order so the bytes line up.
 */
namespace RemoteBrain.Network.NetMessages
{
    public class NetSwapShaderMessage : NetAddShaderParametersMessage
    {
        #region Property

        /// <summary>
        /// 数据bytes
        /// </summary>
        byte[] mBundleBytes;
        public byte[] BundleBytes
        {
            get { return mBundleBytes; }
        }


        #endregion


        /// <summary>
        /// Used on the receiving side: the action is set here, but the bundle stays null until
        /// Decode fills it.
        /// </summary>
        public NetSwapShaderMessage() : base()
        {
            mNetAction = ENetAction.SwapShader;
        }

        /// <summary>
        /// Adds an int width plus the bundle length to the size the base already counted, so a
        /// 100-byte bundle grows mSize by 104.
        /// </summary>
        public NetSwapShaderMessage(string shaderName, byte[] bundleBytes, string[] parameterNames, ENetMaterialParameterType[] parameterTypes) 
            : base(shaderName, parameterNames, parameterTypes)
        {
            // 包长度
            mSize += sizeof(int) + bundleBytes.Length;
            mNetAction = ENetAction.SwapShader;
            mBundleBytes = bundleBytes;
        }

        protected override bool Decode(byte[] bytes, ref int pos)
        {
            // If the base fields fail to decode, returns false before reading the bundle and
            // leaves it unchanged.
            if (!base.Decode(bytes, ref pos))
            {
                return false;
            }

            mBundleBytes = DecodeBytes(bytes, ref pos);

            return true;
        }

        public override bool Encode(byte[] bytes, ref int pos)
        {
            if (!base.Encode(bytes, ref pos))
            {
                return false;
            }

            EncodeBytes(bytes, ref pos, mBundleBytes);

            return true;
        }
    }
}
