/*
 * Carries one scene object over the wire: its two ids, name, active flag and three transform
 * vectors, then an optional renderer block and an optional camera block. Each non-default
 * constructor adds the payload bytes to mSize, and Encode writes the fields in exactly that order.
 * The two must change together, or the base capacity check and the size prefix no longer match the
 * bytes written. Decode reads the same order. A renderer or camera int above zero tells it that a
 * block follows; when a block is absent, its flags and camera values get fixed defaults.
 */
using UnityEngine;

namespace RemoteBrain.Network.NetMessages
{
    public class NetAddGameObjectMessage : NetMessage
    {
        public int InstanceID
        {
            get { return mInstanceID; }
        }
        public int      ParentInstanceID
        {
            get { return mParentInstanceID; }
        }
        public string   Name
        {
            get { return mName; }
        }
        public bool     Enabled
        {
            get { return mEnabled; }
        }
        public Vector3  Position
        {
            get { return mPosition; }
        }
        public Vector3  Rotate
        {
            get { return mRotate; }
        }
        public Vector3  Scale
        {
            get { return mScale; }
        }

        /// <summary>
        /// Gates the renderer block: only a value above zero makes Encode write, and Decode read,
        /// the material list, the three flags and the bounds. At zero or below, a decoded message
        /// leaves the material ids null and both bounds at zero vectors.
        /// </summary>
        public int      Renderer
        {
            get { return mRenderer; }
        }
        /// <summary>
        /// Null and empty arrays are both written as a count of 0, and Decode turns a count of 0
        /// back into null, so a decoded message never holds an empty array here.
        /// </summary>
        public int[]    MaterialsInstanceID
        {
            get { return mMaterialsInstanceID; }
        }
        public bool     RendererEnabled
        {
            get { return mRendererEnabled; }
        }
        public bool     CastShadows
        {
            get { return mCastShadows; }
        }
        public bool     ReciveShadows
        {
            get { return mReciveShadows; }
        }
        public Vector3  boundMin
        {
            get { return mBoundMin; }
        }
        public Vector3  boundMax
        {
            get { return mBoundMax; }
        }

        /// <summary>
        /// Same gate for the camera block: above zero, the enabled flag and three floats follow it
        /// on the wire; otherwise Decode fills them with defaults.
        /// </summary>
        public int camera
        {
            get { return mCamera; }
        }
        public bool cameraEnabled
        {
            get { return mCameraEnabled; }
        }
        public float fieldOfView
        {
            get { return mFieldOfView; }
        }
        public float near
        {
            get { return mNear; }
        }
        public float far
        {
            get { return mFar; }
        }

        private int     mInstanceID;
        private int     mParentInstanceID;
        private string  mName;
        private bool    mEnabled;
        private Vector3 mPosition;
        private Vector3 mRotate;
        private Vector3 mScale;

        private int mRenderer;
        private int[] mMaterialsInstanceID;
        private bool mRendererEnabled;
        private bool mCastShadows;
        private bool mReciveShadows;
        private Vector3 mBoundMin;
        private Vector3 mBoundMax;

        private int     mCamera;
        private bool    mCameraEnabled;
        private float   mFieldOfView;
        private float   mNear;
        private float   mFar;

        /// <summary>
        /// Used by NetMessage.DecodeMessage before Decode; mSize stays at the 8-byte header from
        /// the base constructor until Decode overwrites it with the size read from the buffer.
        /// </summary>
        public NetAddGameObjectMessage()
        {
            mNetAction = NetMessage.ENetAction.AddGameObject;
        }
        
        /// <summary>
        /// Example: with the name "Cube" (4 UTF-8 bytes) the payload is 57 + 4 = 61 bytes, and the
        /// 8-byte header brings Size to 69.
        /// </summary>
        public NetAddGameObjectMessage(int instanceID, int parentInstanceID, 
            string name, bool enabled, Vector3 position, Vector3 rotate, Vector3 scale)
        {
            // instanceID: int | 4 bytes
            // parentInstanceID: int | 4 bytes
            // name: int length | 4 bytes + string bytes
            // enabled: bool | 1 bytes
            // position: Vector3 = float*3 = 12 bytes
            // rotate: Vector3 = float*3 = 12 bytes
            // scale: Vector3 = float*3 = 12 bytes
            // renderer: int | 4 bytes
            // camera: int | 4 bytes
            mSize += 4+4+ 4+StringSize(name) +1+ 12+12+12 + 4 +4;

            mNetAction = NetMessage.ENetAction.AddGameObject;
            mInstanceID = instanceID;
            mParentInstanceID = parentInstanceID;
            mName = name;
            mEnabled = enabled;
            mPosition = position;
            mRotate = rotate;
            mScale = scale;
            // Both block ints are counted in mSize above even at zero, because Encode always
            // writes them; with both at 0, neither block follows.
            mRenderer = 0;
            mCamera = 0;
        }
        
        /// <summary>
        /// Renderer-only variant; the camera int is still counted and written as 0. Example: name
        /// "Cube", renderer 1 and two material ids give 69, plus 27 for the flags and bounds, plus
        /// (2 + 1) * 4 = 12 for the count and ids, so Size is 108.
        /// </summary>
        public NetAddGameObjectMessage(int instanceID, int parentInstanceID, 
            string name, bool enabled, Vector3 position, Vector3 rotate, Vector3 scale,
            int renderer, int[] materialsInstanceID, bool rendererEnabled, 
            bool castShadows, bool reciveShadows, Vector3 boundMin, Vector3 boundMax)
        {
            // mMaterialsInstanceID: int[] = int + ( int | 4 bytes * number of materials)
            // mRendererEnabled: bool | 1 byte
            // mCastShadows: bool | 1 byte
            // mReciveShadows: bool | 1 byte
            // mBoundMin: Vector3 = float | 4 bytes * 3
            // mBoundMax: Vector3 = float | 4 bytes * 3
            mSize += 4 + 4+ 4+StringSize(name) +1+ 12+12+12 + 4 +4;
            // The block is counted only when Encode will write it; a renderer of 0 or less keeps
            // the materials, flags and bounds off the wire even if they were passed.
            if(renderer > 0)
            {
                mSize += 1+1+1 + 12+12;
                if(materialsInstanceID == null)
                {
                    // A null array still costs the 4-byte count, which Encode writes as 0.
                    mSize += 4;
                }
                else
                {
                    // One int for the count plus one per id, folded into a single multiplication.
                    mSize += (materialsInstanceID.Length + 1) * 4;
                }
            }

            mNetAction = NetMessage.ENetAction.AddGameObject;
            mInstanceID = instanceID;
            mParentInstanceID = parentInstanceID;
            mName = name;
            mEnabled = enabled;
            mPosition = position;
            mRotate = rotate;
            mScale = scale;
            mRenderer = renderer;
            mMaterialsInstanceID = materialsInstanceID;
            mRendererEnabled = rendererEnabled;
            mCastShadows = castShadows;
            mReciveShadows = reciveShadows;
            mBoundMin = boundMin;
            mBoundMax = boundMax;
            // The camera fields keep their type defaults and are not sent, since a camera of 0
            // skips that block.
            mCamera = 0;
        }
        
        /// <summary>
        /// Camera-only variant; the renderer int is counted and written as 0. A camera above zero
        /// adds 13 bytes for one bool and three floats, so with the name "Cube" Size is 82.
        /// </summary>
        public NetAddGameObjectMessage(int instanceID, int parentInstanceID, 
            string name, bool enabled, Vector3 position, Vector3 rotate, Vector3 scale,
            int camera, bool cameraEnabled, float fieldOfView, float near, float far)
        {
            // instanceID: int | 4 bytes
            // parentInstanceID: int | 4 bytes
            // name: int length | 4 bytes + string bytes
            // enabled: bool | 1 bytes
            // position: Vector3 = float*3 = 12 bytes
            // rotate: Vector3 = float*3 = 12 bytes
            // scale: Vector3 = float*3 = 12 bytes
            // renderer: int | 4 bytes
            // mCamera: int | 4 bytes
            // mCameraEnabled: bool | 1 bytes
            // mFieldOfView: float | 4 bytes
            // mNear: float | 4 bytes
            // mFar: float | 4 bytes
            mSize += 4+4+ 4+StringSize(name) +1+ 12+12+12 + 4 +4;
            if(camera > 0)
            {
                mSize += 1 +4+4+4;
            }

            mNetAction = NetMessage.ENetAction.AddGameObject;
            mInstanceID = instanceID;
            mParentInstanceID = parentInstanceID;
            mName = name;
            mEnabled = enabled;
            mPosition = position;
            mRotate = rotate;
            mScale = scale;

            mRenderer = 0;

            mCamera = camera;
            mCameraEnabled = cameraEnabled;
            mFieldOfView = fieldOfView;
            mNear = near;
            mFar = far;
        }
        
        /// <summary>
        /// Combines both optional blocks. Each is counted under the same condition Encode uses, so
        /// any mix of renderer and camera values keeps Size equal to the bytes Encode writes.
        /// </summary>
        public NetAddGameObjectMessage(int instanceID, int parentInstanceID, 
            string name, bool enabled, Vector3 position, Vector3 rotate, Vector3 scale,
            int renderer, int[] materialsInstanceID, bool rendererEnabled, 
            bool castShadows, bool reciveShadows, Vector3 boundMin, Vector3 boundMax,
            int camera, bool cameraEnabled, float fieldOfView, float near, float far)
        {
            // instanceID: int | 4 bytes
            // parentInstanceID: int | 4 bytes
            // name: int length | 4 bytes + string bytes
            // enabled: bool | 1 bytes
            // position: Vector3 = float*3 = 12 bytes
            // rotate: Vector3 = float*3 = 12 bytes
            // scale: Vector3 = float*3 = 12 bytes

            // renderer: int | 4 bytes
            // materialsInstanceID: int count + int per material
            // rendererEnabled: bool | 1 bytes
            // castShadows: bool | 1 bytes
            // reciveShadows: bool | 1 bytes
            // boundMin: Vector3 = float*3 = 12 bytes
            // boundMax: Vector3 = float*3 = 12 bytes

            // Camera: int | 4 bytes
            // cameraEnabled: bool | 1 bytes
            // fieldOfView: float | 4 bytes
            // near: float | 4 bytes
            // far: float | 4 bytes
            mSize += 4+4+ 4+StringSize(name) +1+ 12+12+12 + 4 +4;
            if(renderer > 0)
            {
                mSize += 1+1+1 + 12+12;
                if(materialsInstanceID == null)
                {
                    mSize += 4;
                }
                else
                {
                    mSize += (materialsInstanceID.Length+1)*4;
                }
            }
            if(camera > 0)
            {
                mSize += 1 +4+4+4;
            }

            mNetAction = NetMessage.ENetAction.AddGameObject;
            mInstanceID = instanceID;
            mParentInstanceID = parentInstanceID;
            mName = name;
            mEnabled = enabled;
            mPosition = position;
            mRotate = rotate;
            mScale = scale;

            mRenderer = renderer;
            mMaterialsInstanceID = materialsInstanceID;
            mRendererEnabled = rendererEnabled;
            mCastShadows = castShadows;
            mReciveShadows = reciveShadows;
            mBoundMin = boundMin;
            mBoundMax = boundMax;

            mCamera = camera;
            mCameraEnabled = cameraEnabled;
            mFieldOfView = fieldOfView;
            mNear = near;
            mFar = far;
        }
        
        /// <summary>
        /// Reads the header through base.Decode, then the fields in the order Encode writes them,
        /// so a change of order on one side must be made on the other. A material count out of
        /// range returns false, while a string length out of range makes DecodeString throw
        /// instead.
        /// </summary>
        protected override bool Decode(byte[] bytes, ref int pos)
        {
            if(base.Decode(bytes, ref pos) == false)
            {
                return false;
            }

            mInstanceID = DecodeInt(bytes, ref pos);
            mParentInstanceID = DecodeInt(bytes, ref pos);
            mName = DecodeString(bytes, ref pos);
            mEnabled = DecodeBool(bytes, ref pos);
            // C# evaluates arguments left to right, so the three floats land in x, y and z in the
            // order they were written.
            mPosition = new Vector3(DecodeFloat(bytes, ref pos), DecodeFloat(bytes, ref pos), DecodeFloat(bytes, ref pos));
            mRotate = new Vector3(DecodeFloat(bytes, ref pos), DecodeFloat(bytes, ref pos), DecodeFloat(bytes, ref pos));
            mScale = new Vector3(DecodeFloat(bytes, ref pos), DecodeFloat(bytes, ref pos), DecodeFloat(bytes, ref pos));

            mRenderer = DecodeInt(bytes, ref pos);
            if(mRenderer > 0)
            {
                int numMaterials = DecodeInt(bytes, ref pos);
                // Rejects a negative count and any count whose ids could not fit in the bytes
                // left; with 20 bytes after pos, at most 5 ids pass. This keeps a corrupt count
                // from allocating a large array before any id is read.
                if(numMaterials < 0 || numMaterials > (bytes.Length - pos) / 4)
                {
                    return false;
                }
                if(numMaterials == 0)
                {
                    // A count of 0 becomes null, matching how Encode writes a null array.
                    mMaterialsInstanceID = null;
                }
                else
                {
                    mMaterialsInstanceID = new int[numMaterials];
                    for(int i = 0; i < numMaterials; ++i)
                    {
                        mMaterialsInstanceID[i] = DecodeInt(bytes, ref pos);
                    }
                }
                mRendererEnabled = DecodeBool(bytes, ref pos);
                mCastShadows = DecodeBool(bytes, ref pos);
                mReciveShadows = DecodeBool(bytes, ref pos);
                mBoundMin = new Vector3(DecodeFloat(bytes, ref pos), DecodeFloat(bytes, ref pos), DecodeFloat(bytes, ref pos));
                mBoundMax = new Vector3(DecodeFloat(bytes, ref pos), DecodeFloat(bytes, ref pos), DecodeFloat(bytes, ref pos));
            }
            else
            {
                // With no renderer block on the wire, the flags default to true rather than to the
                // bool default.
                mRendererEnabled = true;
                mCastShadows = true;
                mReciveShadows = true;
            }

            mCamera = DecodeInt(bytes, ref pos);
            if(mCamera > 0)
            {
                mCameraEnabled = DecodeBool(bytes, ref pos);
                mFieldOfView = DecodeFloat(bytes, ref pos);
                mNear = DecodeFloat(bytes, ref pos);
                mFar = DecodeFloat(bytes, ref pos);
            }
            else
            {
                // These defaults apply only to decoded messages; a constructed message with camera
                // 0 keeps zeros here, and in neither case are the values sent.
                mCameraEnabled = true;
                mFieldOfView = 60.0f;
                mNear = 0.3f;
                mFar = 1000.0f;
            }

            return true;
        }

        /// <summary>
        /// Base Encode first checks that mSize bytes fit after pos and writes the header. Nothing
        /// below checks capacity again, so mSize must not undercount what follows.
        /// </summary>
        public override bool Encode(byte[] bytes, ref int pos)
        {
            if(base.Encode(bytes, ref pos) == false)
            {
                return false;
            }

            EncodeInt(bytes, ref pos, mInstanceID);
            EncodeInt(bytes, ref pos, mParentInstanceID);
            EncodeString(bytes, ref pos, mName);
            EncodeBool(bytes, ref pos, mEnabled);
            EncodeFloat(bytes, ref pos, mPosition.x);
            EncodeFloat(bytes, ref pos, mPosition.y);
            EncodeFloat(bytes, ref pos, mPosition.z);
            EncodeFloat(bytes, ref pos, mRotate.x);
            EncodeFloat(bytes, ref pos, mRotate.y);
            EncodeFloat(bytes, ref pos, mRotate.z);
            EncodeFloat(bytes, ref pos, mScale.x);
            EncodeFloat(bytes, ref pos, mScale.y);
            EncodeFloat(bytes, ref pos, mScale.z);

            // The renderer and camera ints are always written, so Decode can tell whether each
            // block follows.
            EncodeInt(bytes, ref pos, mRenderer);
            if(mRenderer > 0)
            {
                // A null array is sent as a zero count with no ids after it.
                if(mMaterialsInstanceID == null)
                {
                    EncodeInt(bytes, ref pos, 0);
                }
                else
                {
                    EncodeInt(bytes, ref pos, mMaterialsInstanceID.Length);
                    for (int i = 0; i < mMaterialsInstanceID.Length; ++i )
                    {
                        EncodeInt(bytes, ref pos, mMaterialsInstanceID[i]);
                    }
                }
                EncodeBool(bytes, ref pos, mRendererEnabled);
                EncodeBool(bytes, ref pos, mCastShadows);
                EncodeBool(bytes, ref pos, mReciveShadows);
                EncodeFloat(bytes, ref pos, mBoundMin.x);
                EncodeFloat(bytes, ref pos, mBoundMin.y);
                EncodeFloat(bytes, ref pos, mBoundMin.z);
                EncodeFloat(bytes, ref pos, mBoundMax.x);
                EncodeFloat(bytes, ref pos, mBoundMax.y);
                EncodeFloat(bytes, ref pos, mBoundMax.z);
            }

            EncodeInt(bytes, ref pos, mCamera);
            if(mCamera > 0)
            {
                EncodeBool(bytes, ref pos, mCameraEnabled);
                EncodeFloat(bytes, ref pos, mFieldOfView);
                EncodeFloat(bytes, ref pos, mNear);
                EncodeFloat(bytes, ref pos, mFar);
            }

            return true;
        }
    }
}
