/*
 * Gives a scene one shared sound player: a single GameObject carries one AudioSource per channel
 * name, added the first time that name is used. addSound registers the channel and wraps the clip
 * and channel name in a SoundClip. Play loads that clip into the channel's source and starts it,
 * so a channel plays one clip at a time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Sound
{
	// A scene's sounds: one GameObject with an AudioSource a channel.
	public class SoundManager
	{
		static SoundManager instance;
		GameObject holder = new GameObject("SoundManager");
		Dictionary<string, AudioSource> channels = new Dictionary<string, AudioSource>();

		// Drops the previous scene's manager.
		public static void reset()
		{
			if (instance != null) Object.Destroy(instance.holder);
			instance = null;
		}

		public static SoundManager getInstance()
		{
			// Also replaces a manager whose holder GameObject was destroyed, as by a scene load,
			// since Unity's null check is true for destroyed objects.
			if (instance == null || instance.holder == null) instance = new SoundManager();
			return instance;
		}

		public SoundClip addSound(AudioClip clip, string channel)
		{
			getChannel(channel);
			return new SoundClip(clip, channel);
		}

		// Plays the clip once on its channel.
		public void Play(SoundClip sound)
		{
			AudioSource source = getChannel(sound.channel);
			source.clip = sound.clip;
			source.Play();
		}

		AudioSource getChannel(string channel)
		{
			if (!channels.ContainsKey(channel)) channels[channel] = holder.AddComponent<AudioSource>();
			return channels[channel];
		}
	}

	public class SoundClip
	{
		public AudioClip clip;
		public string channel;

		public SoundClip(AudioClip clip, string channel)
		{
			this.clip = clip;
			this.channel = channel;
		}
	}
}
