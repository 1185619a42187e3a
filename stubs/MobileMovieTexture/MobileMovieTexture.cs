// Stand-in for the MobileMovieTexture plug-in (namespace OBDAVIA, as the game imports it): keeps
// whether the movie plays or is paused; no video is decoded. The movie ends when the host calls
// HostFinish, which raises onFinished as the last frame would.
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
		}

		// The stand-in's own: the host ends a playing movie here.
		public void HostFinish()
		{
			if (!m_playing) return;
			m_playing = false;
			if (onFinished != null) onFinished(this);
		}
	}
}
