// Stand-in for Crosstales RT-Voice (text to speech), a small working replacement that hands the speech
// to Debian's espeak-ng: the speech is written to a WAV file, which becomes an AudioClip played on the
// given AudioSource; completion is raised on the main thread in a frame after the clip has ended.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Crosstales.RTVoice.Model;
using Crosstales.RTVoice.Model.Event;
using UnityEngine;

namespace Crosstales.RTVoice
{
	/// <summary>A voice of the speech engine (here in this namespace, where every caller's usings find it).</summary>
	public class Voice
	{
		public string Name;
		public string Culture;
		/// <summary>What espeak-ng is given to pick the voice.</summary>
		public string Identifier;

		public override string ToString() { return Name + " (" + Culture + ")"; }
	}

	public enum Platform { Windows, OSX, Android, IOS, MaryTTS, Unsupported }

	public static class Speaker
	{
		static readonly Dictionary<string, List<Voice>> voices = new Dictionary<string, List<Voice>>();
		static readonly List<KeyValuePair<float, Wrapper>> speaking = new List<KeyValuePair<float, Wrapper>>();

		public static event Action<SpeakEventArgs> OnSpeakComplete;
		public static event Action<string> OnProviderChange;

		public static bool MaryMode;

		/// <summary>The index-th espeak-ng voice for the culture; null when there is none or espeak-ng is missing.</summary>
		public static Voice VoiceForCulture(string culture, int index = 0)
		{
			if (string.IsNullOrEmpty(culture)) return null;
			List<Voice> list;
			if (!voices.TryGetValue(culture, out list))
			{
				list = new List<Voice>();
				string output = Run("--voices=" + culture, null, null);
				foreach (string line in (output ?? string.Empty).Split('\n'))
				{
					string[] col = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					// Columns: Pty Language Age/Gender VoiceName File; mbrola voices (mb/) need data that is not installed.
					if (col.Length < 5 || col[0] == "Pty" || col[4].StartsWith("mb/")) continue;
					list.Add(new Voice { Name = col[3], Culture = col[1], Identifier = col[4] });
				}
				voices[culture] = list;
			}
			return index >= 0 && index < list.Count ? list[index] : null;
		}

		/// <summary>Speaks the text through the audio source; OnSpeakComplete follows once the speech has played.</summary>
		public static Guid Speak(string text, AudioSource source, Voice voice)
		{
			Wrapper wrapper = new Wrapper { Uid = Guid.NewGuid(), Text = text ?? string.Empty, Source = source, Voice = voice };
			string file = Path.Combine(Path.GetTempPath(), "speech-" + wrapper.Uid + ".wav");
			List<string> args = new List<string> { "-w", file, "--stdin" };
			if (voice != null) args.InsertRange(0, new[] { "-v", voice.Identifier });
			if (Run(null, args, wrapper.Text) == null || !File.Exists(file))
			{
				UnityEngine.Debug.LogWarning("Speaker: espeak-ng could not speak");
				return wrapper.Uid;
			}
			AudioClip clip = AudioClip.FromWav("speech", File.ReadAllBytes(file));
			File.Delete(file);
			if (source != null)
			{
				source.clip = clip;
				source.Play();
			}
			speaking.Add(new KeyValuePair<float, Wrapper>(Time.time + clip.length, wrapper));
			return wrapper.Uid;
		}

		/// <summary>Stops all speech; the stopped speeches complete never.</summary>
		public static void Silence()
		{
			foreach (KeyValuePair<float, Wrapper> s in speaking)
				if (s.Value.Source != null) s.Value.Source.Stop();
			speaking.Clear();
		}

		static string Run(string singleArg, List<string> args, string input)
		{
			ProcessStartInfo psi = new ProcessStartInfo("espeak-ng") { RedirectStandardOutput = true, RedirectStandardInput = input != null, RedirectStandardError = true, UseShellExecute = false };
			if (singleArg != null) psi.ArgumentList.Add(singleArg);
			if (args != null) foreach (string a in args) psi.ArgumentList.Add(a);
			try
			{
				using (Process p = Process.Start(psi))
				{
					if (input != null)
					{
						p.StandardInput.Write(input);
						p.StandardInput.Close();
					}
					string output = p.StandardOutput.ReadToEnd();
					p.WaitForExit();
					return p.ExitCode == 0 ? output : null;
				}
			}
			catch (System.ComponentModel.Win32Exception)
			{
				return null;
			}
		}

		/// <summary>Raises the completions whose speech has ended, on the main thread (the player's frame).</summary>
		internal static void Tick()
		{
			foreach (KeyValuePair<float, Wrapper> s in speaking.ToArray())
			{
				if (Time.time <= s.Key) continue;
				speaking.Remove(s);
				Action<SpeakEventArgs> handler = OnSpeakComplete;
				if (handler != null) handler(new SpeakEventArgs { Wrapper = s.Value });
			}
		}

		internal static void Forget()
		{
			speaking.Clear();
			OnSpeakComplete = null;
			OnProviderChange = null;
		}
	}
}

namespace Crosstales.RTVoice.Model
{
	public class Wrapper
	{
		public Guid Uid;
		public string Text;
		public AudioSource Source;
		public Voice Voice;

		public override string ToString() { return "Wrapper " + Uid + ": " + Text; }
	}
}

namespace Crosstales.RTVoice.Model.Event
{
	public class SpeakEventArgs : EventArgs
	{
		public Wrapper Wrapper;

		public override string ToString() { return Wrapper != null ? Wrapper.ToString() : "SpeakEventArgs"; }
	}
}

namespace Crosstales.RTVoice.Util
{
	/// <summary>The real platform the program runs on.</summary>
	public static class Helper
	{
		public static bool isWindowsPlatform { get { return OperatingSystem.IsWindows(); } }
		public static bool isMacOSPlatform { get { return OperatingSystem.IsMacOS(); } }
		public static bool isAndroidPlatform { get { return OperatingSystem.IsAndroid(); } }
		public static bool isIOSPlatform { get { return OperatingSystem.IsIOS(); } }
	}
}

namespace Crosstales.RTVoice.Demo
{
	public class GUISpeech
	{
		/// <summary>Whether speech goes through the platform's own engine rather than through Unity's audio.</summary>
		public static bool isNative;
	}
}
