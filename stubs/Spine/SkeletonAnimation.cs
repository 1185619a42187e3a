// Stand-ins for Spine-Unity's SkeletonDataAsset (namespace Spine.Unity) and SkeletonAnimation (global
// namespace, so that files with and without `using Spine.Unity` both find it): the behaviour builds its
// Skeleton and AnimationState from the data asset on Awake (and on Initialize), plays AnimationName on
// track 0 with `loop`, and advances the state by Time.deltaTime * timeScale each frame.
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : UnityEngine.Object
	{
		readonly SkeletonData skeletonData;

		public SkeletonDataAsset(SkeletonData skeletonData) { this.skeletonData = skeletonData; }

		public SkeletonData GetSkeletonData(bool quiet) { return skeletonData; }
	}
}

public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public bool loop;
	public float timeScale = 1f;
	public Skeleton skeleton;
	public Spine.AnimationState state;
	[SerializeField] string _animationName;

	public string AnimationName
	{
		get
		{
			TrackEntry entry = state == null ? null : state.GetCurrent(0);
			return entry == null ? null : entry.Animation.Name;
		}
		set
		{
			_animationName = value;
			if (state == null || value == AnimationName) return;
			if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
			else state.SetAnimation(0, value, loop);
		}
	}

	// A copy made by Instantiate builds its own skeleton and state here rather than sharing the original's.
	void Awake() { Initialize(true); }

	public void Initialize(bool overwrite)
	{
		if (skeleton != null && !overwrite) return;
		SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null;
		skeleton = new Skeleton(data ?? new SkeletonData());
		state = new Spine.AnimationState(skeleton.data);
		if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
	}

	void Update()
	{
		if (state != null) state.Update(Time.deltaTime * timeScale);
	}
}
