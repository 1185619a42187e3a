/*
 * Mirrors a Unity GameObject's parent, name, active state, local transform, renderer kind and
 * settings, material IDs, bounds data and camera settings in cached fields, each paired with a
 * dirty flag. Init captures every value from the live object and marks it dirty, and the property
 * setters store a value and mark it dirty. Sync then reconciles cache and object field by field.
 * Where they differ, a dirty cached value is written into the object and its flag cleared;
 * otherwise the live value is read back and its flag set. UpdateCamera runs as Sync's last step,
 * Clear drops every flag, and Init is meant to precede the first Sync.
 */
using System;
using UnityEngine;

namespace RemoteBrain {
    /// <summary>
    /// Keeps the GameObject only through the inherited weak reference mRef, so Init and Sync first
    /// re-read the target and stop when it is null.
    /// </summary>
    public class GameObjectHolder : Holder {
        /// <summary>
        /// Init tests MeshRenderer, SkinnedMeshRenderer, SpriteRenderer and then any Renderer, in
        /// that order, so the first match wins and Other means a renderer of some other type.
        /// </summary>
        public enum ERenderer {
            None,
            Mesh,
            SkinnedMesh,
            Sprite,
            Other
        }

        /// <summary>
        /// Derived from Camera.orthographic; None means the object has no Camera component.
        /// </summary>
        public enum ECamera {
            None,
            Perspective,
            Orthograpic,
        }

        /// <summary>
        /// Sync calls this to turn a dirty parent instance ID into the holder whose GameObject
        /// becomes the new parent.
        /// </summary>
        public delegate GameObjectHolder FindGameObjectHolder(int instanceID);

        /// <summary>
        /// Null once the weak target is gone; the as-cast also yields null for a target that is not
        /// a GameObject.
        /// </summary>
        public GameObject gameObject {
            get { return mRef.Target as GameObject; }
        }

        /// <summary>
        /// True when the base reports dirty or any one of this class's flags is set. A flag stays
        /// set until Sync writes that value into the object or Clear runs.
        /// </summary>
        public override bool Dirty {
            get { return (base.Dirty ||
                    mParentDirty || mEnableDirty || mPositionDirty || mRotateDirty || mScaleDirty || mRendererDirty || mMaterialsDirty || mRendererEnabledDirty || mCastShadowsDirty || mReceiveShadowsDirty ||  
                    mBoundMinDirty || mBoundMaxDirty ||
                    mCameraDirty || mCameraEnabledDirty || mFieldOfViewDirty || mNearDirty || mFarDirty);
            }
        }
        
        public bool ParentDirty { get { return mParentDirty; } }
        /// <summary>
        /// 0 stands for no parent; any other value is the parent GameObject's GetInstanceID, which
        /// Sync resolves through the FindGameObjectHolder callback.
        /// </summary>
        public int ParentInstanceID { 
            get { return mParentInstanceID; }
            set {
                mParentInstanceID = value;
                mParentDirty = true;
            }
        }

        public bool EnableDirty { get { return mEnableDirty; } }
        public bool Enabled {
            get { return mEnabled; }
            set {
                mEnabled = value;
                mEnableDirty = true;
            }
        }

        public bool PositionDirty { get { return mPositionDirty; } }
        public Vector3 Position {
            get { return mPosition; }
            set {
                mPosition = value;
                mPositionDirty = true;
            }
        }

        public bool RotateDirty { get { return mRotateDirty; } }
        /// <summary>
        /// Euler angles in degrees, compared through localRotation.eulerAngles and applied with
        /// Quaternion.Euler. Unity reports those angles in the 0 to 360 range, so a value of (-90,
        /// 0, 0) is applied as a rotation but reads back as (270, 0, 0).
        /// </summary>
        public Vector3 Rotate {
            get { return mRotate; }
            set {
                mRotate = value;
                mRotateDirty = true;
            }
        }

        public bool ScaleDirty { get { return mScaleDirty; } }
        public Vector3 Scale {
            get { return mScale; }
            set {
                mScale = value;
                mScaleDirty = true;
            }
        }

        public bool RendererDirty { get { return mRendererDirty; } }
        public ERenderer Renderer {
            get { return mRenderer; }
            set {
                mRenderer = value;
                mRendererDirty = true;
            }
        }

        public bool MaterialsDirty { get { return mMaterialsDirty; } }
        /// <summary>
        /// Instance IDs of the renderer's materials in slot order, or null when there is no
        /// renderer or material array. There is no setter; only Init and Sync fill it, and only for
        /// Local holders.
        /// </summary>
        public int[] MaterialsInstanceID { get { return mMaterialsInstanceID; } }

        public bool RendererEnabledDirty { get { return mRendererEnabledDirty; } }
        public bool RendererEnabled {
            get { return mRendererEnabled; }
            set {
                mRendererEnabled = value;
                mRendererEnabledDirty = true;
            }
        }

        public bool CastShadowsDirty { get { return mCastShadowsDirty; } }
        public bool CastShadows {
            get { return mCastShadows; }
            set {
                mCastShadows = value;
                mCastShadowsDirty = true;
            }
        }

        public bool ReceiveShadowsDirty { get { return mReceiveShadowsDirty; } }
        public bool ReceiveShadows {
            get { return mReceiveShadows; }
            set {
                mReceiveShadows = value;
                mReceiveShadowsDirty = true;
            }
        }

        public bool boundMinDirty { get { return mBoundMinDirty; } }
        /// <summary>
        /// For Mesh and SkinnedMesh, the minimum corner of the local mesh bounds. For Sprite, x is
        /// the texture width, y the texture height, and z the texture-rect pixels per world unit of
        /// the sprite bounds. For any other kind it is zero.
        /// </summary>
        public Vector3 boundMin {
            get { return mBoundMin; }
            set {
                mBoundMin = value;
                mBoundMinDirty = true;
            }
        }

        public bool boundMaxDirty { get { return mBoundMaxDirty; } }
        /// <summary>
        /// For Mesh and SkinnedMesh, the maximum corner of the local mesh bounds. For Sprite, x and
        /// y give the transform position as a fraction of the sprite's world bounds, and z stays 0.
        /// For any other kind it is zero.
        /// </summary>
        public Vector3 boundMax {
            get { return mBoundMax; }
            set {
                mBoundMax = value;
                mBoundMaxDirty = true;
            }
        }

        public bool cameraDirty { get { return mCameraDirty; } }
        public ECamera camera {
            get { return mCamera; }
            set {
                mCamera = value;
                mCameraDirty = true;
            }
        }

        public bool cameraEnabledDirty { get { return mCameraEnabledDirty; } }
        public bool cameraEnabled {
            get { return mCameraEnabled; }
            set {
                mCameraEnabled = value;
                mCameraEnabledDirty = true;
            }
        }

        public bool fieldOfViewDirty { get { return mFieldOfViewDirty; } }
        /// <summary>
        /// UpdateCamera matches this to Camera.orthographicSize for an orthographic camera and to
        /// Camera.fieldOfView for a perspective one.
        /// </summary>
        public float fieldOfView {
            get { return mFieldOfView; }
            set {
                mFieldOfView = value;
                mFieldOfViewDirty = true;
            }
        }

        public bool nearDirty { get { return mNearDirty; } }
        public float near {
            get { return mNear; }
            set {
                mNear = value;
                mNearDirty = true;
            }
        }

        public bool farDirty { get { return mFarDirty; } }
        public float far {
            get { return mFar; }
            set {
                mFar = value;
                mFarDirty = true;
            }
        }

        /// <summary>
        /// The pattern repeats below: each value field has a flag that is set whenever the cached
        /// value changes, whether through a setter, through Init, or when Sync reads back a new
        /// live value.
        /// </summary>
        protected bool mParentDirty;
        private int mParentInstanceID;

        private bool mEnableDirty;
        private bool mEnabled;

        private bool mPositionDirty;
        private Vector3 mPosition;

        private bool mRotateDirty;
        private Vector3 mRotate;

        private bool mScaleDirty;
        private Vector3 mScale;

        private bool mRendererDirty;
        private ERenderer mRenderer;

        private bool mMaterialsDirty;
        private int[] mMaterialsInstanceID;

        private bool mRendererEnabledDirty;
        private bool mRendererEnabled;

        private bool mCastShadowsDirty;
        private bool mCastShadows;

        private bool mReceiveShadowsDirty;
        private bool mReceiveShadows;

        /// <summary>
        /// These two flags are public fields, so code outside the class can set or clear them
        /// directly as well as through the properties.
        /// </summary>
        public bool mBoundMinDirty;
        private Vector3 mBoundMin;

        public bool mBoundMaxDirty;
        private Vector3 mBoundMax;

        private bool mCameraDirty;
        private ECamera mCamera;

        private bool mCameraEnabledDirty;
        private bool mCameraEnabled;

        private bool mFieldOfViewDirty;
        private float mFieldOfView;

        private bool mNearDirty;
        private float mNear;

        private bool mFarDirty;
        private float mFar;

        /// <summary>
        /// Records only the object type and a weak reference; with trackResurrection false, the
        /// reference is dropped as soon as the wrapper is collected. No values are captured until
        /// Init runs.
        /// </summary>
        public GameObjectHolder(GameObject go) {
            mObjectType = EObjectType.GameObjectObject;
            mRef = new WeakReference(go, false);
        }

        /// <summary>
        /// Captures every mirrored value and marks each one dirty, so the next Sync writes the
        /// cache into the object wherever the two still differ. If the target is already gone, it
        /// calls Clear and captures nothing.
        /// </summary>
        public void Init() {
            GameObject go = mRef.Target as GameObject;
            if (go == null) {
                Clear();
                return;
            }

            mInstanceID = go.GetInstanceID();

            mParentDirty = true;
            // A root object gets 0; a child of an object whose GetInstanceID is 1234 gets 1234.
            mParentInstanceID = (go.transform.parent == null) ? 0 : go.transform.parent.gameObject.GetInstanceID();

            mNameDirty = true;
            mName = go.name;

            mEnableDirty = true;
            mEnabled = go.activeSelf;

            mPositionDirty = true;
            mPosition = go.transform.localPosition;

            mRotateDirty = true;
            mRotate = go.transform.localRotation.eulerAngles;

            mScaleDirty = true;
            mScale = go.transform.localScale;

            mRendererDirty = true;
            // MeshRenderer is tested before the general Renderer, so an object with a MeshRenderer
            // is reported as Mesh, never as Other.
            if (go.GetComponent<MeshRenderer>() != null) {
                mRenderer = ERenderer.Mesh;
            } else if (go.GetComponent<SkinnedMeshRenderer>() != null) {
                mRenderer = ERenderer.SkinnedMesh;
            } else if (go.GetComponent<SpriteRenderer>() != null) {
                mRenderer = ERenderer.Sprite;
            } else if (go.GetComponent<Renderer>() != null) {
                mRenderer = ERenderer.Other;
            } else {
                mRenderer = ERenderer.None;
            }

            // The general Renderer found here supplies the materials, enabled state and shadow
            // settings, whatever the concrete kind.
            Renderer renderer = go.GetComponent<Renderer>();

            // Material IDs are captured only for Local holders; for other holder types the array
            // and its flag keep their previous state.
            if (mHolderType == EHolderType.Local) {
                mMaterialsDirty = true;
                mMaterialsInstanceID = null;
                if (mRenderer != ERenderer.None && renderer != null) {
                    Material[] mats = renderer.materials;
                    if (mats != null) {
                        mMaterialsInstanceID = new int[mats.Length];
                        for (int ii = 0; ii < mats.Length; ++ii) {
                            mMaterialsInstanceID[ii] = mats[ii].GetInstanceID();
                        }
                    }
                }
            }

            mRendererEnabledDirty = true;
            // When no renderer kind was found, the three renderer settings are cached as false
            // instead of being read.
            mRendererEnabled = (mRenderer != ERenderer.None) ? renderer.enabled : false;

            mCastShadowsDirty = true;
            mCastShadows = (mRenderer != ERenderer.None) ? renderer.castShadows : false;

            mReceiveShadowsDirty = true;
            mReceiveShadows = (mRenderer != ERenderer.None) ? renderer.receiveShadows : false;

            // Remote holders neither compute bounds nor mark them dirty, so their bound values
            // keep whatever was last set through the properties.
            if (mHolderType == EHolderType.Remote) {
                mBoundMinDirty = false;
                mBoundMaxDirty = false;
            } else {
                mBoundMinDirty = true;
                if (mRenderer == ERenderer.Mesh) {
                    MeshFilter meshFilter = go.GetComponent<MeshFilter>();
                    // A Mesh renderer without a MeshFilter or shared mesh keeps the old minimum
                    // and leaves its flag cleared.
                    if (meshFilter == null || meshFilter.sharedMesh == null) {
                        mBoundMinDirty = false;
                    } else {
                        mBoundMin = meshFilter.sharedMesh.bounds.min;
                    }
                } else if (mRenderer == ERenderer.SkinnedMesh) {
                    SkinnedMeshRenderer mesh = go.GetComponent<SkinnedMeshRenderer>();
                    mBoundMin = mesh.localBounds.min;
                } else if (mRenderer == ERenderer.Sprite) {
                    mBoundMin = Vector3.zero;

                    SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
                    if (sprite != null && sprite.sprite != null && sprite.sprite.texture != null) {
                        mBoundMin.x = sprite.sprite.texture.width;
                        mBoundMin.y = sprite.sprite.texture.height;
                        // Example: a textureRect 128 pixels wide on a sprite whose world bounds
                        // are 1.28 units wide gives 128 / 1.28 = 100.
                        mBoundMin.z = sprite.sprite.textureRect.width / sprite.bounds.size.x;
                    }
                } else {
                    mBoundMin = Vector3.zero;
                }

                mBoundMaxDirty = true;
                if (mRenderer == ERenderer.Mesh) {
                    MeshFilter meshFilter = go.GetComponent<MeshFilter>();
                    if (meshFilter == null || meshFilter.sharedMesh == null) {
                        mBoundMaxDirty = false;
                    } else {
                        mBoundMax = meshFilter.sharedMesh.bounds.max;
                    }
                } else if (mRenderer == ERenderer.SkinnedMesh) {
                    SkinnedMeshRenderer mesh = go.GetComponent<SkinnedMeshRenderer>();
                    mBoundMax = mesh.localBounds.max;
                } else if (mRenderer == ERenderer.Sprite) {
                    mBoundMax = Vector3.zero;

                    SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
                    if (sprite != null && sprite.sprite != null) {
                        // Example: a transform at (2, 1, 0) and sprite bounds starting at (1.5,
                        // 0.5) with size (1, 1) give an offset of (0.5, 0.5), and so (0.5, 0.5), a
                        // pivot at the sprite's centre.
                        Vector3 pivotOffset = go.transform.position - sprite.bounds.min;
                        mBoundMax.x = pivotOffset.x / sprite.bounds.size.x;
                        mBoundMax.y = pivotOffset.y / sprite.bounds.size.y;
                    }
                } else {
                    mBoundMax = Vector3.zero;
                }
            }

            mCameraDirty = true;
            Camera camera = go.GetComponent<Camera>();
            if (camera == null) {
                mCamera = ECamera.None;    
            } else {
                // The projection decides the kind. The enabled state, field of view and clip
                // planes below are read only when a Camera exists, and are false or 0 otherwise.
                mCamera = camera.orthographic ? ECamera.Orthograpic : ECamera.Perspective;
            }

            mCameraEnabledDirty = true;
            mCameraEnabled = (camera != null) ? camera.enabled : false;

            mFieldOfViewDirty = true;
            mFieldOfView = (camera != null) ? camera.fieldOfView : 0;

            mNearDirty = true;
            mNear = (camera != null) ? camera.nearClipPlane : 0;

            mFarDirty = true;
            mFar = (camera != null) ? camera.farClipPlane : 0;
        }

        /// <summary>
        /// Reconciles in a fixed order: parent, name, active state, position, rotation, scale,
        /// renderer kind, materials, renderer settings and bounds, then the camera. It returns
        /// false without touching anything when the weak target is gone, and true otherwise. Each
        /// step uses the same rule: where cache and object differ, a dirty cache is written into
        /// the object and its flag cleared, and a clean cache takes the live value and sets its
        /// flag.
        /// </summary>
        public virtual bool Sync(FindGameObjectHolder findGameObjectHolder) {
            GameObject go = mRef.Target as GameObject;
            if (go == null) {
                return false;
            }

            // True only when the cached and live parents differ. Cached 0 with no parent gives
            // false, cached 0 with live parent 42 gives true, cached 42 with no parent gives true,
            // and cached 42 with parent 42 gives false.
            if ((mParentInstanceID != 0 || go.transform.parent != null) &&
                (go.transform.parent == null || mParentInstanceID != go.transform.parent.gameObject.GetInstanceID())) {
                if (mParentDirty) {
                    // Without a callback, or when the ID resolves to no holder or to a collected
                    // object, the parent stays unchanged but the flag is still cleared. A later
                    // Sync then reads the live parent back into the cache. Setting
                    // transform.parent keeps the world position, so the local position can change
                    // here, and the position step below compares against that new value.
                    if (findGameObjectHolder != null) {
                        if (mParentInstanceID == 0) {
                            go.transform.parent = null;
                        } else {
                            GameObjectHolder parentHolder = findGameObjectHolder(mParentInstanceID);
                            if (parentHolder != null && parentHolder.gameObject != null) {
                                go.transform.parent = parentHolder.gameObject.transform;
                            }
                        }
                    }
                    mParentDirty = false;
                } else {
                    mParentInstanceID = (go.transform.parent == null) ? 0 : go.transform.parent.gameObject.GetInstanceID();
                    mParentDirty = true;
                }
            }

            // The inherited mName and mNameDirty pair follows the same write-or-read-back rule as
            // the fields of this class.
            if (mName != go.name) {
                if (mNameDirty) {
                    go.name = mName;
                    mNameDirty = false;
                } else {
                    mName = go.name;
                    mNameDirty = true;
                }
            }

            if (mEnabled != go.activeSelf) {
                if (mEnableDirty) {
                    go.SetActive(mEnabled);
                    mEnableDirty = false;
                } else {
                    mEnabled = go.activeSelf;
                    mEnableDirty = true;
                }
            }

            // Unity's Vector3 inequality treats tiny differences as equal, so such drift leaves
            // both the cache and the flag alone.
            if (mPosition != go.transform.localPosition) {
                if (mPositionDirty) {
                    go.transform.localPosition = mPosition;
                    mPositionDirty = false;
                } else {
                    mPosition = go.transform.localPosition;
                    mPositionDirty = true;
                }
            }

            // The comparison happens in Euler space, so an angle outside 0 to 360 keeps differing
            // from the read-back value as described at the Rotate property.
            if (mRotate != go.transform.localRotation.eulerAngles) {
                if (mRotateDirty) {
                    go.transform.localRotation = Quaternion.Euler(mRotate);
                    mRotateDirty = false;
                } else {
                    mRotate = go.transform.localRotation.eulerAngles;
                    mRotateDirty = true;
                }
            }

            if (mScale != go.transform.localScale) {
                if (mScaleDirty) {
                    go.transform.localScale = mScale;
                    mScaleDirty = false;
                } else {
                    mScale = go.transform.localScale;
                    mScaleDirty = true;
                }
            }

            // The Other kind skips this whole block, so a renderer of an unrecognised type is
            // never added, removed or re-detected. The condition is true whenever the cached kind
            // disagrees with which of the three concrete renderers is present. Example: with None
            // cached and a SkinnedMeshRenderer now present and not dirty, the cache becomes
            // SkinnedMesh and the flag is set.
            if (mRenderer != ERenderer.Other) {
                if (mRenderer == ERenderer.None && 
                    (go.GetComponent<MeshRenderer>() != null || 
                     go.GetComponent<SkinnedMeshRenderer>() != null || 
                     go.GetComponent<SpriteRenderer>() != null) ||
                    mRenderer != ERenderer.None && (go.GetComponent<MeshRenderer>() == null && go.GetComponent<SkinnedMeshRenderer>() == null && go.GetComponent<SpriteRenderer>() == null) ||
                    mRenderer == ERenderer.Mesh && go.GetComponent<MeshRenderer>() == null || 
                    mRenderer != ERenderer.Mesh && go.GetComponent<MeshRenderer>() != null || 
                    mRenderer == ERenderer.SkinnedMesh && go.GetComponent<SkinnedMeshRenderer>() == null || 
                    mRenderer != ERenderer.SkinnedMesh && go.GetComponent<SkinnedMeshRenderer>() != null || 
                    mRenderer == ERenderer.Sprite && go.GetComponent<SpriteRenderer>() == null || 
                    mRenderer != ERenderer.Sprite && go.GetComponent<SpriteRenderer>() != null) {

                    // For a dirty None, the first renderer present among Mesh, SkinnedMesh and
                    // Sprite is removed, together with the MeshFilter in the Mesh case. Other
                    // dirty kinds add the matching component. Local holders remove with Destroy,
                    // which Unity defers to the end of the frame; other holder types use
                    // DestroyImmediate.
                    if (mRendererDirty) {
                        if (mRenderer == ERenderer.None) {
                            if (go.GetComponent<MeshRenderer>() != null) {
                                if (go.GetComponent<MeshRenderer>() != null) {
                                    if (mHolderType == EHolderType.Local) {
                                        UnityEngine.Object.Destroy(go.GetComponent<MeshRenderer>());
                                    } else {
                                        UnityEngine.Object.DestroyImmediate(go.GetComponent<MeshRenderer>());
                                    }
                                }

                                if (mHolderType == EHolderType.Local) {
                                    UnityEngine.Object.Destroy(go.GetComponent<MeshFilter>());
                                } else {
                                    UnityEngine.Object.DestroyImmediate(go.GetComponent<MeshFilter>());
                                }
                            } else if (go.GetComponent<SkinnedMeshRenderer>() != null) {
                                if (mHolderType == EHolderType.Local) {
                                    UnityEngine.Object.Destroy(go.GetComponent<SkinnedMeshRenderer>());
                                } else {
                                    UnityEngine.Object.DestroyImmediate(go.GetComponent<SkinnedMeshRenderer>());
                                }
                            } else if (go.GetComponent<SpriteRenderer>() != null) {
                                if (mHolderType == EHolderType.Local) {
                                    UnityEngine.Object.Destroy(go.GetComponent<SpriteRenderer>());
                                } else {
                                    UnityEngine.Object.DestroyImmediate(go.GetComponent<SpriteRenderer>());
                                }
                            }
                        } else if (mRenderer == ERenderer.Mesh) {
                            go.AddComponent<MeshRenderer>();
                        } else if (mRenderer == ERenderer.SkinnedMesh) {
                            go.AddComponent<SkinnedMeshRenderer>();
                        } else if (mRenderer == ERenderer.Sprite) {
                            go.AddComponent<SpriteRenderer>();
                        }

                        mRendererDirty = false;
                    } else {
                        // Re-detection uses Init's priority but has no Other case, so an object
                        // whose renderer matches none of the three reads back as None.
                        if (go.GetComponent<MeshRenderer>() != null) {
                            mRenderer = ERenderer.Mesh;
                        } else if (go.GetComponent<SkinnedMeshRenderer>() != null) {
                            mRenderer = ERenderer.SkinnedMesh;
                        } else if (go.GetComponent<SpriteRenderer>() != null) {
                            mRenderer = ERenderer.Sprite;
                        } else {
                            mRenderer = ERenderer.None;
                        }
                        mRendererDirty = true;
                    }
                }
            }

            Renderer renderer = go.GetComponent<Renderer>();

            // Materials are tracked only for Local holders. A change is found when the cache holds
            // IDs but there is no renderer or material array, when the renderer has materials but
            // the cache is null or a different length, or, in the loop below, when any slot's
            // instance ID differs.
            if (mHolderType == EHolderType.Local) {
                bool materialsChanged = (((mRenderer == ERenderer.None || (renderer == null || renderer.materials == null)) && mMaterialsInstanceID != null) ||
                    (mRenderer != ERenderer.None && renderer != null && (renderer.materials != null && mMaterialsInstanceID == null || renderer.materials != null && mMaterialsInstanceID != null && renderer.materials.Length != mMaterialsInstanceID.Length)));
                       
                // Compares IDs slot by slot, and the first mismatch ends the loop.
                if (!materialsChanged && mRenderer != ERenderer.None && renderer != null) {
                    for (int ii = 0; ii < mMaterialsInstanceID.Length; ++ii) {
                        if (mMaterialsInstanceID[ii] != renderer.materials[ii].GetInstanceID()) {
                            materialsChanged = true;
                            break;
                        }
                    }
                }

                if (materialsChanged) {
                    // Both branches rebuild the cache from the live renderer, reusing the array
                    // when its length still matches, and differ only in the flag: cleared if it
                    // was set, set if it was clear. Material IDs are never written into the
                    // renderer.
                    if (mMaterialsDirty) {
                        if (renderer == null || renderer.materials == null) {
                            mMaterialsInstanceID = null;
                        } else {
                            if (mMaterialsInstanceID == null || mMaterialsInstanceID.Length != renderer.materials.Length) {
                                mMaterialsInstanceID = new int[renderer.materials.Length];
                            }
                            for (int ii = 0; ii < mMaterialsInstanceID.Length; ++ii) {
                                mMaterialsInstanceID[ii] = renderer.materials[ii].GetInstanceID();
                            }
                        }

                        mMaterialsDirty = false;
                    } else {
                        if (renderer == null || renderer.materials == null) {
                            mMaterialsInstanceID = null;
                        } else {
                            if (mMaterialsInstanceID == null || mMaterialsInstanceID.Length != renderer.materials.Length) {
                                mMaterialsInstanceID = new int[renderer.materials.Length];
                            }
                            for (int ii = 0; ii < mMaterialsInstanceID.Length; ++ii) {
                                mMaterialsInstanceID[ii] = renderer.materials[ii].GetInstanceID();
                            }
                        }

                        mMaterialsDirty = true;
                    }
                }
            }

            // Renderer settings apply only to the Mesh, SkinnedMesh and Sprite kinds, and use the
            // general Renderer fetched above.
            if (mRenderer != ERenderer.None && mRenderer != ERenderer.Other) {
                // Plain inequality of the cached and live enabled values, written out for both
                // directions.
                if ((mRendererEnabled && !renderer.enabled) || (!mRendererEnabled && renderer.enabled)) {
                    if (mRendererEnabledDirty) {
                        renderer.enabled = mRendererEnabled;
                        mRendererEnabledDirty = false;
                    } else {
                        mRendererEnabled = renderer.enabled;
                        mRendererEnabledDirty = true;
                    }
                }
                
                if (mCastShadows != renderer.castShadows) {
                    if (mCastShadowsDirty) {
                        renderer.castShadows = mCastShadows;
                        mCastShadowsDirty = false;
                    } else {
                        mCastShadows = renderer.castShadows;
                        mCastShadowsDirty = true;
                    }
                }

                if (mReceiveShadows != renderer.receiveShadows) {
                    if (mReceiveShadowsDirty) {
                        renderer.receiveShadows = mReceiveShadows;
                        mReceiveShadowsDirty = false;
                    } else {
                        mReceiveShadows = renderer.receiveShadows;
                        mReceiveShadowsDirty = true;
                    }
                }

                // Bounds are refreshed only for Local holders and are never written into the
                // object. A Mesh minimum or SkinnedMesh maximum is re-read only while its flag is
                // clear. A SkinnedMesh minimum or Mesh maximum that differs has its set flag
                // cleared, or is re-read if the flag was clear.
                if (mHolderType == EHolderType.Local) {
                    if (mRenderer == ERenderer.Mesh) {
                        MeshFilter meshFilter = go.GetComponent<MeshFilter>();
                        if (meshFilter != null && meshFilter.sharedMesh != null) {
                            if (mBoundMin != meshFilter.sharedMesh.bounds.min && !mBoundMinDirty) {
                                    mBoundMin = meshFilter.sharedMesh.bounds.min;
                                    mBoundMinDirty = true;
                            }
                        }
                    } else if (mRenderer == ERenderer.SkinnedMesh) {
                        SkinnedMeshRenderer skinnedMesh = go.GetComponent<SkinnedMeshRenderer>();
                        if (mBoundMin != skinnedMesh.localBounds.min) {
                            if (mBoundMinDirty) {
                                mBoundMinDirty = false;
                            } else {
                                mBoundMin = skinnedMesh.localBounds.min;
                                mBoundMinDirty = true;
                            }
                        }
                    } else if (mRenderer == ERenderer.Sprite) {
                        // For sprites, a set flag is cleared first. Otherwise x, y and z are
                        // re-read one by one with Init's formulas, and the flag is set if any of
                        // them changed.
                        if (mBoundMinDirty) {
                            mBoundMinDirty = false;
                        } else {
                            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
                            if (sprite != null && sprite.sprite != null && sprite.sprite.texture != null) {
                                if (mBoundMin.x != sprite.sprite.texture.width) {
                                    mBoundMin.x = sprite.sprite.texture.width;
                                    mBoundMinDirty = true;
                                }
                                if (mBoundMin.y != sprite.sprite.texture.height) {
                                    mBoundMin.y = sprite.sprite.texture.height;
                                    mBoundMinDirty = true;
                                }
                                if (mBoundMin.z != (sprite.sprite.textureRect.width / sprite.bounds.size.x)) {
                                    mBoundMin.z = (sprite.sprite.textureRect.width / sprite.bounds.size.x);
                                    mBoundMinDirty = true;
                                }
                            }
                        }
                    }
                    if (mRenderer == ERenderer.Mesh) {
                        MeshFilter meshFilter = go.GetComponent<MeshFilter>();
                        if (meshFilter != null && meshFilter.sharedMesh != null) {
                            if (mBoundMax != meshFilter.sharedMesh.bounds.max) {
                                if (mBoundMaxDirty) {
                                    mBoundMaxDirty = false;
                                } else {
                                    mBoundMax = meshFilter.sharedMesh.bounds.max;
                                    mBoundMaxDirty = true;
                                }
                            }
                        }
                    } else if (mRenderer == ERenderer.SkinnedMesh) {
                        SkinnedMeshRenderer skinnedMesh = go.GetComponent<SkinnedMeshRenderer>();
                        if (mBoundMax != skinnedMesh.localBounds.max && !mBoundMaxDirty) {
                            mBoundMax = skinnedMesh.localBounds.max;
                            mBoundMaxDirty = true;
                        }
                    } else if (mRenderer == ERenderer.Sprite) {
                        // The sprite maximum is never re-read after Init; this step only clears
                        // its flag.
                        if (mBoundMaxDirty) {
                            mBoundMaxDirty = false;
                        }
                    }
                }
            }

            // The camera is reconciled last, against the same live object.
            UpdateCamera(go);

            return true;
        }

        /// <summary>
        /// Matches the Camera component to the cached kind, then reconciles the enabled state, the
        /// field of view or orthographic size, and both clip planes.
        /// </summary>
        private void UpdateCamera(GameObject go) {
            Camera camera = go.GetComponent<Camera>();
            // True whenever the cached kind and the component disagree. Examples are Perspective
            // cached while the camera is orthographic, or None cached while a Camera exists.
            if (mCamera != ECamera.None && camera == null ||
                (mCamera == ECamera.None && camera != null ||
                mCamera == ECamera.Orthograpic && (camera == null || !camera.orthographic) ||
                mCamera != ECamera.Orthograpic && camera != null && camera.orthographic ||
                mCamera == ECamera.Perspective && (camera == null || camera.orthographic) ||
                mCamera != ECamera.Perspective && camera != null && !camera.orthographic)) {
                // A dirty None destroys the Camera. Any other dirty kind reuses or adds a Camera
                // and sets its projection. A clean kind is re-derived from the component.
                if (mCameraDirty) {
                    if (mCamera == ECamera.None) {
                        UnityEngine.Object.Destroy(camera);
                    } else {
                        camera = (camera != null) ? camera : go.AddComponent<Camera>();
                        if (mCamera == ECamera.Orthograpic) {
                            camera.orthographic = true;
                        } else if (mCamera == ECamera.Perspective) {
                            camera.orthographic = false;
                        }
                    }

                    mCameraDirty = false;
                } else {
                    if (camera == null) {
                        mCamera = ECamera.None;
                    } else if (camera.orthographic) {
                        mCamera = ECamera.Orthograpic;
                    } else if (!camera.orthographic) {
                        mCamera = ECamera.Perspective;
                    }
                    mCameraDirty = true;
                }
            }

            // After the step above, a kind other than None means a Camera is present: found,
            // added, or the one the kind was just derived from.
            if (mCamera != ECamera.None) {
                if (mCameraEnabled != camera.enabled) {
                    if (mCameraEnabledDirty) {
                        camera.enabled = mCameraEnabled;
                        mCameraEnabledDirty = false;
                    } else {
                        mCameraEnabled = camera.enabled;
                        mCameraEnabledDirty = true;
                    }
                }

                // Switching between orthographic and perspective makes the next comparison use the
                // other camera property against the same cached number.
                if (mCamera == ECamera.Orthograpic) {
                    if (mFieldOfView != camera.orthographicSize) {
                        if (mFieldOfViewDirty) {
                            camera.orthographicSize = mFieldOfView;
                            mFieldOfViewDirty = false;
                        } else {
                            mFieldOfView = camera.orthographicSize;
                            mFieldOfViewDirty = true;
                        }
                    }
                } else if (mCamera == ECamera.Perspective) {
                    if (mFieldOfView != camera.fieldOfView) {
                        if (mFieldOfViewDirty) {
                            camera.fieldOfView = mFieldOfView;
                            mFieldOfViewDirty = false;
                        } else {
                            mFieldOfView = camera.fieldOfView;
                            mFieldOfViewDirty = true;
                        }
                    }
                }

                if (mNear != camera.nearClipPlane) {
                    if (mNearDirty) {
                        camera.nearClipPlane = mNear;
                        mNearDirty = false;
                    } else {
                        mNear = camera.nearClipPlane;
                        mNearDirty = true;
                    }
                }

                if (mFar != camera.farClipPlane) {
                    if (mFarDirty) {
                        camera.farClipPlane = mFar;
                        mFarDirty = false;
                    } else {
                        mFar = camera.farClipPlane;
                        mFarDirty = true;
                    }
                }
            }
        }

		/// <summary>
		/// Resets every dirty flag of this class after the base reset, while the cached values
		/// stay. A later Sync therefore sees all flags clear and reads back any live value that
		/// differs.
		/// </summary>
		public override void Clear() {
            base.Clear();

			mParentDirty = false;

			mEnableDirty = false;
			mPositionDirty = false;
			mRotateDirty = false;
			mScaleDirty = false;

			mRendererDirty = false;

			mMaterialsDirty = false;

			mRendererEnabledDirty = false;

			mCastShadowsDirty = false;

			mReceiveShadowsDirty = false;

			mBoundMinDirty = false;

			mBoundMaxDirty = false;

			mCameraDirty = false;

			mCameraEnabledDirty = false;

			mFieldOfViewDirty = false;

			mNearDirty = false;

			mFarDirty = false;
		}

		/// <summary>
		/// Does nothing here; the holder never destroys its GameObject.
		/// </summary>
		public override void Destroy() {
		}
    }
}
