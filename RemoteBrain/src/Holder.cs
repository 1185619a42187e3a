/*
 * Abstract base for tracked objects, holding an instance ID, a name, a weak reference and a kind
 * (game object or material). Setting Name marks the name dirty. Clear copies the current Dirty
 * value into DirtyLastUpdate before resetting the flag, so callers can still read the previous
 * cycle's state.
 */
using System;

namespace RemoteBrain
{
    public abstract class Holder
    {
        public enum EObjectType
        {
            GameObjectObject,
            MaterialObject
        }

        protected enum EHolderType
        {
            Local,
            Remote
        }

        protected EObjectType mObjectType;
		protected EHolderType mHolderType;
        protected bool mDirtyLastUpdate;
        protected int mInstanceID;
		protected bool mNameDirty;
		protected string mName;
        protected WeakReference mRef;

        public EObjectType ObjectType { get { return mObjectType; } }
		public virtual bool Dirty { get { return mNameDirty; } }
        public bool DirtyLastUpdate { get { return mDirtyLastUpdate; } }
        public int InstanceID { get { return mInstanceID; } }
        public bool NameDirty { get { return mNameDirty; } }
        public string Name { get { return mName; } set { mName = value; mNameDirty = true; } }

		protected Holder()
        {
            mHolderType = EHolderType.Local;
        }

        public virtual void Clear()
        {
			// This is read before any reset, so an overriding Dirty still sees this cycle's flags.
			mDirtyLastUpdate = this.Dirty;
            mNameDirty = false;
        }

		public abstract void Destroy();
    }
}
