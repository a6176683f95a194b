// Stand-in for Unity's audio types (UnityEngine.AudioClip, AudioSource, AudioListener), for running the game's scripts outside Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Nothing is heard; a clip only has a length in seconds.
	public class AudioClip : Object
	{
		public float length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
		public static bool pause;
	}

	// Plays for the clip's length in unscaled time (times pitch), like Unity's audio, which does not follow
	// Time.timeScale; AudioListener.pause holds it.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		[SerializeField] private float m_Volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;

		[NonSerialized] private bool m_Playing, m_DestroyWhenDone;
		[NonSerialized] private float m_Time;
		[NonSerialized] private List<float> m_OneShots;

		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
		public bool isPlaying => m_Playing || m_OneShots != null && m_OneShots.Count > 0;

		public void Play()
		{
			if (clip == null) return;
			m_Playing = true;
			m_Time = 0;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Time = 0;
			m_OneShots?.Clear();
		}

		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			(m_OneShots ??= new List<float>()).Add(clip.length);
		}

		// A new "One shot audio" object that plays the clip and is destroyed when it ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1);
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.m_DestroyWhenDone = true;
			source.Play();
		}

		private void OnEnable()
		{
			if (playOnAwake) Play();
		}

		private void OnDisable()
		{
			m_Playing = false;
			m_OneShots?.Clear();
		}

		internal override void StandInUpdate()
		{
			if (AudioListener.pause) return;
			float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
			if (m_Playing)
			{
				m_Time += dt;
				float length = clip != null ? clip.length : 0;
				if (m_Time >= length)
				{
					if (loop && length > 0) m_Time %= length;
					else if (!loop) { m_Playing = false; m_Time = 0; }
				}
			}
			if (m_OneShots != null)
			{
				for (int i = 0; i < m_OneShots.Count; i++) m_OneShots[i] -= dt;
				m_OneShots.RemoveAll(t => t <= 0);
			}
			if (m_DestroyWhenDone && !isPlaying) Destroy(gameObject);
		}
	}
}
