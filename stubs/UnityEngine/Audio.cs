// Stand-in for the Unity engine's audio and animation components. AudioSource is a device: nothing is
// heard; it prints one line for each clip it starts and for each Stop. Animator and Animation keep
// their parameters and the clip last played.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}

		/// <summary>A clip with the length a WAV file's header gives.</summary>
		internal static AudioClip FromWav(string name, byte[] data)
		{
			int channels = BitConverter.ToInt16(data, 22);
			int rate = BitConverter.ToInt32(data, 24);
			int bits = BitConverter.ToInt16(data, 34);
			int pos = 12, size = 0;
			while (pos + 8 <= data.Length)
			{
				string id = System.Text.Encoding.ASCII.GetString(data, pos, 4);
				size = BitConverter.ToInt32(data, pos + 4);
				if (id == "data") break;
				pos += 8 + size;
			}
			if (size <= 0 || pos + 8 + size > data.Length) size = Math.Max(0, data.Length - pos - 8);
			int samples = size / Math.Max(1, channels * bits / 8);
			return Create(name, samples, channels, rate, false);
		}

		internal static AudioClip FromWav(string name, string path)
		{
			return FromWav(name, File.ReadAllBytes(path));
		}
	}

	public class AudioSource : Behaviour
	{
		float endTime;

		public AudioClip clip;

		public bool isPlaying { get { return Time.time < endTime; } }

		void Start(AudioClip c)
		{
			if (c == null)
			{
				Debug.LogWarning("AudioSource " + name + ": no audio clip to play");
				return;
			}
			Debug.Log("AudioSource " + name + " plays " + c.name);
			endTime = Math.Max(endTime, Time.time + c.length);
		}

		public void Play() { Start(clip); }
		public void PlayOneShot(AudioClip c) { Start(c); }

		public void Stop()
		{
			Debug.Log("AudioSource " + name + " stops");
			endTime = 0;
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { int v; ints.TryGetValue(name, out v); return v; }
	}

	public class Animation : Behaviour
	{
		string playing;

		/// <summary>
		/// Always returns true and records the name, even when no animation of that name exists;
		/// Unity returns false then and plays nothing.
		/// </summary>
		public bool Play(string animation) { playing = animation; return true; }
		public void CrossFade(string animation) { playing = animation; }
		public bool IsPlaying(string animation) { return playing == animation; }
	}

	public class AnimationClip : Object { }

	public class AnimationEvent
	{
		public string stringParameter;
		public int intParameter;
	}
}
