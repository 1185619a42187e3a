// Stand-in for the Spine runtime's AnimationState and TrackEntry: animations set or queued per track,
// advanced by Update; Start, End, Complete (at the end of each pass) and Event (the animation's timed
// events, or one the host raises with HostRaiseEvent) go to their subscribers as Spine sends them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
	public class TrackEntry
	{
		internal TrackEntry next;
		internal bool fresh = true;

		public Animation Animation { get; private set; }
		public bool Loop { get; set; }
		public float Time { get; set; }
		public float Delay { get; set; }
		public float TimeScale { get; set; } = 1f;

		internal TrackEntry(Animation animation, bool loop)
		{
			Animation = animation;
			Loop = loop;
		}

		public override string ToString() { return Animation.Name; }
	}

	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Spine.Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		public event StartEndDelegate Start;
		public event StartEndDelegate End;
		public event EventDelegate Event;
		public event CompleteDelegate Complete;

		public float TimeScale = 1f;

		readonly SkeletonData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public AnimationState(SkeletonData data) { this.data = data; }

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		public void ClearTracks()
		{
			for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
		}

		public void ClearTrack(int trackIndex)
		{
			if (GetCurrent(trackIndex) == null) return;
			tracks[trackIndex] = null;
			if (End != null) End(this, trackIndex);
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry(Find(animationName), loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		// Queues after the track's last entry; a delay of 0 or less counts from that entry's end.
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry entry = new TrackEntry(Find(animationName), loop);
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null)
			{
				SetCurrent(trackIndex, entry);
				return entry;
			}
			while (last.next != null) last = last.next;
			last.next = entry;
			entry.Delay = delay <= 0f ? delay + last.Animation.Duration : delay;
			return entry;
		}

		Animation Find(string animationName)
		{
			Animation animation = data.FindAnimation(animationName);
			if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
			return animation;
		}

		void SetCurrent(int index, TrackEntry entry)
		{
			while (tracks.Count <= index) tracks.Add(null);
			if (tracks[index] != null && End != null)
			{
				tracks[index] = null;
				End(this, index);
			}
			tracks[index] = entry;
			if (Start != null) Start(this, index);
		}

		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null) continue;
				float last = current.fresh ? -1f : current.Time;
				current.fresh = false;
				current.Time += delta * current.TimeScale;
				float time = current.Time, duration = current.Animation.Duration;
				foreach (Spine.Event e in current.Animation.Events.ToList())
					for (int k = Passes(e.Time, last, time, duration, current.Loop); k > 0; k--)
						if (Event != null) Event(this, i, e);
				if (Complete != null && duration > 0f)
				{
					int loops = current.Loop ? (int)(time / duration) : (time >= duration ? 1 : 0);
					int before = last < 0f ? 0 : current.Loop ? (int)(last / duration) : (last >= duration ? 1 : 0);
					if (loops > before) Complete(this, i, loops);
				}
				TrackEntry next = current.next;
				if (next != null && tracks[i] == current && time >= next.Delay)
				{
					SetCurrent(i, next);
					next.Time = time - next.Delay;
				}
			}
		}

		// How often an event at eventTime falls in (from, to]; a looping animation repeats it every pass.
		static int Passes(float eventTime, float from, float to, float duration, bool loop)
		{
			if (!loop || duration <= 0f) return from < eventTime && eventTime <= to ? 1 : 0;
			int first = (int)Math.Floor((from - eventTime) / duration) + 1, last = (int)Math.Floor((to - eventTime) / duration);
			return Math.Max(0, last - Math.Max(first, 0) + 1);
		}

		// The stand-in's own: the host raises a named Spine event on a track, as an event timeline would.
		public void HostRaiseEvent(string eventName, int trackIndex = 0)
		{
			if (Event != null) Event(this, trackIndex, new Spine.Event(GetCurrent(trackIndex) != null ? GetCurrent(trackIndex).Time : 0f, new EventData(eventName)));
		}

		public override string ToString()
		{
			return string.Join(", ", tracks.Where(t => t != null).Select(t => t.ToString()));
		}
	}
}
