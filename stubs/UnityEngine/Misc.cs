// Engine stand-in (not Unity): time, screen, system, preferences, logging, GUI labels, resources,
// audio, the camera and the line renderer, with the members the game uses.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1f;
		public static float maximumDeltaTime = 1f / 3f;
		public static int frameCount;
		public static float time;
		public static float unscaledTime;
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static float dpi = 96f;
	}

	public static class SystemInfo
	{
		public static int processorCount => Environment.ProcessorCount;
	}

	public enum SystemLanguage { English, Russian }

	public static class Application
	{
		/// <summary>Russian when the machine's culture or LANG is Russian, else English.</summary>
		public static SystemLanguage systemLanguage =>
			CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" || (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru")
				? SystemLanguage.Russian : SystemLanguage.English;
	}

	/// <summary>Kept in memory for the life of the process.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static bool HasKey(string key) => ints.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => ints[key] = value;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
	}

	public static class GUI
	{
		public static int depth;
		public static void Label(Rect position, string text) => EngineHost.GuiLabels.Add(text);
	}

	public static class Resources
	{
		/// <summary>The asset registered under the path with EngineHost, or null.</summary>
		public static Object Load(string path) => EngineHost.assets.TryGetValue(path, out Object o) ? o : null;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>A clip plays until its length has passed, in real time, unless it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;
		public float spatialBlend;
		[NonSerialized] bool started;
		[NonSerialized] float startedAt;

		public bool isPlaying => started && clip != null && (loop || Time.unscaledTime - startedAt < clip.length);
		public void Play()
		{
			started = true;
			startedAt = Time.unscaledTime;
		}
		public void Stop() => started = false;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>The enabled camera on the object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>From the camera through the screen point; the centre goes along its forward.</summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float nx = (pos.x / Screen.width * 2f - 1f) * t * Screen.width / Screen.height, ny = (pos.y / Screen.height * 2f - 1f) * t;
			return new Ray(transform.position, transform.TransformDirection(new Vector3(nx, ny, 1f)));
		}
	}

	public class LineRenderer : Component
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}
}
