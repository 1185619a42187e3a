// Stand-in for the MobileMovieTexture plug-in (namespace OBDAVIA, as the game imports it): keeps
// whether the movie plays or is paused; no video is decoded. A playing movie ends when its length
// (set by the host) has played, raising onFinished as the last frame would.
using UnityEngine;

namespace OBDAVIA
{
	public class MobileMovieTexture : MonoBehaviour
	{
		public delegate void OnFinished(MobileMovieTexture sender);

		public event OnFinished onFinished;

		[SerializeField] bool m_playAutomatically = true;
		bool m_playing;
		bool m_paused;
		float m_time;

		// The stand-in's own: the movie's length in seconds (no file is read).
		public float length;

		public bool PlayAutomatically { get { return m_playAutomatically; } set { m_playAutomatically = value; } }

		public bool Pause { get { return m_paused; } set { m_paused = value; } }

		public bool IsPlaying { get { return m_playing; } }

		void Start()
		{
			if (m_playAutomatically) Play();
		}

		public void Play()
		{
			m_playing = true;
			m_paused = false;
		}

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
			m_time = 0f;
		}

		void Update()
		{
			if (!m_playing || m_paused) return;
			m_time += Time.deltaTime;
			if (m_time < length) return;
			m_playing = false;
			if (onFinished != null) onFinished(this);
		}
	}
}
