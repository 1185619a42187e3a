/*
 * Walks the Unity scene in two stages that alternate over calls to Update, keeping holders for
 * game objects and their materials. The Add stage moves last round's updated holders back into the
 * pending list, appends the new holders and scans the scene for objects without a holder. The
 * Update stage syncs at most 50 pending holders per call and sorts each into the updated or
 * removed list. It also creates holders for inactive children, then returns to Add once nothing is
 * pending. A game object already held in any of the four lists is not given a second holder.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RemoteBrain
{
    public class SceneSynchronizer
    {
        /// <summary>
        /// Caps the work done per Update call; holders created for children count against it too.
        /// </summary>
        private const int mMaxObjPerUpdate = 50;

        private UpdateStage mUpdateStage = UpdateStage.Add;

        public List<Holder> UpdatedHolders
        {
            get { return mUpdatedHolders; }
        }
        public List<Holder> NewHolders
        {
            get { return mNewHolders; }
        }
        public List<Holder> RemovedHolders
        {
            get { return mRemovedHolders; }
        }

        /// <summary>
        /// True once a round has drained the pending list and produced some result; with every list
        /// empty it stays false.
        /// </summary>
        public bool SyncComplete
        {
            get
            {
                return mPendingHolders.Count == 0 && (mUpdatedHolders.Count > 0 || mNewHolders.Count > 0 || mRemovedHolders.Count > 0);
            }
        }

        private List<Holder> mUpdatedHolders              = new List<Holder>();
        private List<Holder> mPendingHolders = new List<Holder>();
        private List<Holder> mNewHolders     = new List<Holder>();
        private List<Holder> mRemovedHolders = new List<Holder>();

        /// <summary>
        /// Created once in the constructor and handed to each GameObjectHolder.Sync call.
        /// </summary>
        private GameObjectHolder.FindGameObjectHolder mFindGameObjectHolderDel;

        public SceneSynchronizer()
        {
            mFindGameObjectHolderDel = new GameObjectHolder.FindGameObjectHolder(FindGameObjectHolder);
        }

        /// <summary>
        /// Empties all four lists but leaves the stage as it is. If the stage is Update, the next
        /// call finds nothing pending and switches back to Add.
        /// </summary>
        public void Reset()
        {
            mUpdatedHolders.Clear();
            mPendingHolders.Clear();
            mNewHolders.Clear();
            mRemovedHolders.Clear();
        }

        public void Update()
        {
            switch(mUpdateStage)
            {
                case UpdateStage.Add:
                    // The pending list is always empty here, since the Update stage switches back
                    // only once it is drained. After the swap, the updated list starts empty and
                    // last round's updated holders become pending.
                    var tmp = mPendingHolders;
                    mPendingHolders = mUpdatedHolders;
                    mUpdatedHolders = tmp;
                    mRemovedHolders.Clear();

                    // Holders created by AddSceneNodes below go into mNewHolders after this copy,
                    // so they first become pending in the next Add stage.
                    mPendingHolders.AddRange(mNewHolders);
                    AddSceneNodes();

                    mUpdateStage = UpdateStage.Update;
                    break;

                case UpdateStage.Update:
                    UpdatePending();
                    if(mPendingHolders.Count == 0)
                    {
                        mUpdateStage = UpdateStage.Add;
                    }
                    break;
            }
        }

        /// <summary>
        /// FindObjectsOfType returns only active objects; inactive children are picked up later by
        /// AddNewChildren during the Update stage.
        /// </summary>
        private void AddSceneNodes()
        {
            // Add nodes.
            var gos = UnityEngine.Object.FindObjectsOfType<GameObject>();
            foreach(var go in gos)
            {
                AddNewGO(go);
            }
        }

        /// <summary>
        /// Takes holders from the front, so they are synced in queue order; a null entry is dropped
        /// but still uses one slot of the limit.
        /// </summary>
        private void UpdatePending()
        {
            for(int i = 0; i < mMaxObjPerUpdate && mPendingHolders.Count > 0; ++i)
            {
                var holder = mPendingHolders[0];
                mPendingHolders.RemoveAt(0);
                
                if(holder == null)
                {
                    continue;
                }

                switch(holder.ObjectType)
                {
                    case Holder.EObjectType.GameObjectObject:
                    {
                        var gameObjectHolder = holder as GameObjectHolder;
                        
                        bool exists = gameObjectHolder.Sync(mFindGameObjectHolderDel);
                        if(exists == false)
                        {
                            mRemovedHolders.Add(holder);
                        }
                        else
                        {
                            mUpdatedHolders.Add(holder);

                            var go = gameObjectHolder.gameObject;
                            // Holders created for children add to i, so a parent with 3 new
                            // inactive descendants uses 4 of the 50 slots.
                            i += AddNewChildren(go, true);
                        }
                    }
                        break;
                    case Holder.EObjectType.MaterialObject:
                    {
                        var materialHolder = holder as MaterialHolder;

                        bool removed = !materialHolder.Sync();
                        if(removed)
                        {
                            mRemovedHolders.Add(holder);
                        }
                        else
                        {
                            mUpdatedHolders.Add(holder);
                        }
                    }
                        break;
                }
            }
        }

        /// <summary>
        /// Searches the updated, pending, new and removed holders in that order and returns the
        /// first game object match, or null; each search is a linear scan.
        /// </summary>
        private GameObjectHolder FindGameObjectHolder(int instanceID)
        {
            GameObjectHolder ret = mUpdatedHolders.Find(x => x.InstanceID == instanceID && x.ObjectType == Holder.EObjectType.GameObjectObject) as GameObjectHolder;
            if(ret == null)
            {
                ret = mPendingHolders.Find(x => x.InstanceID == instanceID && x.ObjectType == Holder.EObjectType.GameObjectObject) as GameObjectHolder;
                if(ret == null)
                {
                    ret = mNewHolders.Find(x => x.InstanceID == instanceID && x.ObjectType == Holder.EObjectType.GameObjectObject) as GameObjectHolder;
                    if(ret == null)
                    {
                        ret = mRemovedHolders.Find(x => x.InstanceID == instanceID && x.ObjectType == Holder.EObjectType.GameObjectObject) as GameObjectHolder;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// With onlyInactive true, only inactive direct children are taken, since the scene scan
        /// already covers active ones; below such a child, every descendant is added, active or
        /// not. Recursion stops at a child that already had a holder, and the return value counts
        /// the holders created.
        /// </summary>
        private int AddNewChildren(GameObject go, bool onlyInactive)
        {
            int ret = 0;
            for(int i = 0; i < go.transform.childCount; ++i)
            {
                var childGo = go.transform.GetChild(i).gameObject;
                if(onlyInactive == false || childGo.activeSelf == false)
                {
                    if(AddNewGO(childGo))
                    {
                        ret++;
                        ret += AddNewChildren(childGo, false);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns true only when a new holder was created for go; an existing holder in any list
        /// makes it return false without changes.
        /// </summary>
        private bool AddNewGO(GameObject go)
        {
            var gameObjectHolder = FindGameObjectHolder(go.GetInstanceID());
            if(gameObjectHolder == null)
            {
                gameObjectHolder = new GameObjectHolder(go);
                gameObjectHolder.Init();
                mNewHolders.Add(gameObjectHolder);

                if(gameObjectHolder.MaterialsInstanceID != null)
                {
                    for(int i = 0; i < gameObjectHolder.MaterialsInstanceID.Length; ++i)
                    {
                        int matInstID = gameObjectHolder.MaterialsInstanceID[i];
                        // Material holders are looked up only among the pending and new holders,
                        // by instance id and type.
                        var materialHolder = mPendingHolders.Find(x => x.InstanceID == matInstID && x.ObjectType == Holder.EObjectType.MaterialObject) as MaterialHolder;
                        if(materialHolder == null)
                        {
                            materialHolder = mNewHolders.Find(x => x.InstanceID == matInstID && x.ObjectType == Holder.EObjectType.MaterialObject) as MaterialHolder;
                        }
                        if(materialHolder == null)
                        {
                            var renderer = go.GetComponent<Renderer>();
                            // Index i is used both into MaterialsInstanceID and into the
                            // renderer's sharedMaterials, so the two are expected to line up.
                            materialHolder = new MaterialHolder(renderer.sharedMaterials[i]);
                            materialHolder.Init();
                            mNewHolders.Add(materialHolder);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        enum UpdateStage
        {
            Add,
            Update
        };
    }
}
