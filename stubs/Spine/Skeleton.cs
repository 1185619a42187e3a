// Stand-ins for the Spine runtime's Skeleton, SkeletonData, Skin, Animation, EventData and Event: the
// setup data the host builds (skins, animations with their length and timed events) and a skeleton's
// tint, skin and slot attachments. Nothing is posed or drawn.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class SkeletonData
	{
		public string Name;
		public List<Skin> Skins { get; } = new List<Skin>();
		public List<Animation> Animations { get; } = new List<Animation>();

		public Skin FindSkin(string skinName) { return Skins.Find(s => s.Name == skinName); }

		public Animation FindAnimation(string animationName) { return Animations.Find(a => a.Name == animationName); }
	}

	public class Skin
	{
		public string Name { get; private set; }

		public Skin(string name) { Name = name; }

		public override string ToString() { return Name; }
	}

	public class Animation
	{
		public string Name { get; private set; }
		public float Duration { get; set; }
		// The stand-in's own: the events the animation's event timeline holds, each at its Time.
		public List<Event> Events { get; } = new List<Event>();

		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}
	}

	public class EventData
	{
		public string Name { get; private set; }

		public EventData(string name) { Name = name; }

		public override string ToString() { return Name; }
	}

	public class Event
	{
		public EventData Data { get; private set; }
		public float Time { get; private set; }

		public Event(float time, EventData data)
		{
			Time = time;
			Data = data;
		}

		public override string ToString() { return Data.Name; }
	}

	public class Skeleton
	{
		public SkeletonData data;
		public float r = 1f, g = 1f, b = 1f, a = 1f;
		readonly Dictionary<string, string> attachments = new Dictionary<string, string>();

		public Skeleton(SkeletonData data) { this.data = data; }

		public Skin Skin { get; private set; }

		public void SetSkin(string skinName)
		{
			Skin skin = data.FindSkin(skinName);
			if (skin == null) throw new ArgumentException("Skin not found: " + skinName, "skinName");
			Skin = skin;
		}

		public void SetAttachment(string slotName, string attachmentName) { attachments[slotName] = attachmentName; }

		// The stand-in's own: the attachment last set on a slot, or null.
		public string GetAttachmentName(string slotName)
		{
			string name;
			return attachments.TryGetValue(slotName, out name) ? name : null;
		}
	}
}
