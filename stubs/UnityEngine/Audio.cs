// Stand-in for Unity's AudioSource and AudioClip: they keep their values and record playback; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		/// <summary>As Unity: length = lengthSamples / frequency seconds. The host makes its clips with it.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency,
				length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public class AudioSource : Behaviour
	{
		static readonly List<AudioSource> playing = new List<AudioSource>();

		float _volume = 1f;
		bool paused;

		public AudioClip clip { get; set; }
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float dopplerLevel { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		/// <summary>Playback position in seconds.</summary>
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		/// <summary>The stand-in's own record for the host: how many times Play was called.</summary>
		public int playCount { get; private set; }

		// As Unity: a source set to play on awake plays its clip when it is enabled.
		void OnEnable()
		{
			if (playOnAwake && clip != null) Play();
		}

		/// <summary>Plays from the start, or resumes after Pause. Without a clip nothing plays.</summary>
		public void Play()
		{
			playCount++;
			if (!paused) time = 0f;
			paused = false;
			isPlaying = clip != null;
			if (!isPlaying) return;
			if (!playing.Contains(this)) playing.Add(this);
			UnityHost.FrameTick -= Tick;
			UnityHost.FrameTick += Tick;
		}

		public void Pause()
		{
			paused = isPlaying;
			isPlaying = false;
		}

		public void Stop()
		{
			paused = false;
			isPlaying = false;
			time = 0f;
		}

		// Advances playing sources; a source ends at its clip's length unless it loops, and stops when disabled or inactive.
		static void Tick()
		{
			foreach (AudioSource a in playing.ToArray())
			{
				if (a == null || !a.isPlaying) { playing.Remove(a); continue; }
				if (!a.enabled || !a.gameObject.activeInHierarchy) { a.Stop(); playing.Remove(a); continue; }
				a.time += Time.deltaTime * Mathf.Abs(a.pitch);
				if (a.clip == null || a.time < a.clip.length) continue;
				if (a.loop && a.clip.length > 0f) a.time %= a.clip.length;
				else { a.Stop(); playing.Remove(a); }
			}
		}
	}
}
