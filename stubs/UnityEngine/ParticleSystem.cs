// Stand-in for Unity's ParticleSystem: keeps its settings and whether it plays; no particle is made or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		static readonly List<ParticleSystem> playing = new List<ParticleSystem>();

		/// <summary>Read-only in Unity; settable here so that the host can give its systems their length.</summary>
		public float duration { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float time { get; private set; }
		public bool isPlaying { get; private set; }

		/// <summary>The stand-in's own record for the host: how many times Play was called on this system.</summary>
		public int playCount { get; private set; }

		public void Play(bool withChildren = true)
		{
			playCount++;
			time = 0f;
			isPlaying = true;
			if (!playing.Contains(this)) playing.Add(this);
			UnityHost.FrameTick -= Tick;
			UnityHost.FrameTick += Tick;
			if (withChildren) foreach (ParticleSystem child in Children()) child.Play(false);
		}

		public void Stop(bool withChildren = true)
		{
			isPlaying = false;
			if (withChildren) foreach (ParticleSystem child in Children()) child.Stop(false);
		}

		IEnumerable<ParticleSystem> Children()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
				if (ps != this) yield return ps;
		}

		// A system that does not loop stops playing once its duration and its particles' lifetime have passed.
		static void Tick()
		{
			foreach (ParticleSystem p in playing.ToArray())
			{
				if (p == null || !p.isPlaying) { playing.Remove(p); continue; }
				if (!p.gameObject.activeInHierarchy) continue;
				p.time += Time.deltaTime;
				if (!p.loop && p.time >= p.duration + p.startLifetime) { p.isPlaying = false; playing.Remove(p); }
			}
		}
	}
}
