// Stand-in for the Unity engine's application services: Application, Debug (printed lines), PlayerPrefs
// (kept in a file under persistentDataPath), Resources (host-registered assets, else files in the
// Resources folder beside the program), scene management and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		internal static bool quit;

		public static string persistentDataPath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-standin"); }
		}

		public static string loadedLevelName { get { return World.sceneName; } }

		/// <summary>
		/// Quit only sets a flag that the host can read; in a Unity player it ends the application.
		/// </summary>
		public static void Quit() { quit = true; }
		/// <summary>
		/// Prints the address instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		/// <summary>Whether the host registered a scene of that name: the scenes in the build.</summary>
		public static bool CanStreamedLevelBeLoaded(string levelName) { return levelName != null && World.scenes.ContainsKey(levelName); }

		internal static void Log(string message, LogType type)
		{
			Console.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
			LogCallback handler = logMessageReceived;
			// The callback gets an empty stack trace, where Unity passes the one it recorded for
			// the message.
			if (handler != null) handler(message, string.Empty, type);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Application.Log(Convert.ToString(message), LogType.Log); }
		public static void LogWarning(object message) { Application.Log(Convert.ToString(message), LogType.Warning); }
		public static void LogError(object message) { Application.Log(Convert.ToString(message), LogType.Error); }
		public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, LogType.Exception); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		/// <summary>Read back from the file at first use.</summary>
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		internal static void Forget() { values = new Dictionary<string, string>(); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			int i;
			return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values)
				lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
			File.WriteAllLines(FilePath, lines);
		}
	}

	public static class Resources
	{
		/// <summary>The host's asset of that path, else a file of that path under Resources beside the program.</summary>
		public static Object Load(string path)
		{
			Object asset;
			if (World.resources.TryGetValue(path, out asset)) return asset;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (string ext in new[] { "", ".json", ".txt", ".wav", ".png" })
			{
				string file = Path.Combine(dir, path + ext);
				if (!File.Exists(file)) continue;
				string name = Path.GetFileNameWithoutExtension(file);
				switch (Path.GetExtension(file).ToLowerInvariant())
				{
					case ".json":
					case ".txt":
						return new TextAsset(File.ReadAllText(file)) { name = name };
					case ".wav":
						return AudioClip.FromWav(name, file);
					case ".png":
						byte[] png = File.ReadAllBytes(file);
						return new Texture2D(BigEndian(png, 16), BigEndian(png, 20)) { name = name };
				}
			}
			return null;
		}

		static int BigEndian(byte[] b, int at)
		{
			return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
		}

		public static Object Load(string path, Type type)
		{
			Object asset = Load(path);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public abstract class PropertyAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadScene(string sceneName) { World.pendingScene = sceneName; }
		public static Scene GetActiveScene() { return new Scene { name = World.sceneName }; }
	}
}

namespace UnityEngine.Analytics
{
	/// <summary>Only the namespace is used.</summary>
	internal static class AnalyticsNamespace { }
}
