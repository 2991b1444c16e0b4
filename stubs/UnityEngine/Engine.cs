// Stand-in for the Unity 3 player loop; not the engine. Scenes are registered by name and built in
// code by the host; a frame runs Start, Update, LateUpdate, OnPreRender and OnGUI as the engine
// does; the host feeds the touch screen and keys; what the player shows is read back as text
// (Time, Screen, Input, KeyCode, Application, AsyncOperation, PlayerPrefs and Debug live here too).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static Dictionary<string, Action> mScenes = new Dictionary<string, Action>();
		private static Dictionary<string, MethodInfo> mMethods = new Dictionary<string, MethodInfo>();
		internal static List<GameObject> mObjects = new List<GameObject>();
		internal static bool mBuilding;
		internal static string mLevelName = "";
		internal static string mNextLevel;
		internal static List<string> mGUICalls = new List<string>();

		/// <summary>
		/// Where the player's lines go: scene loads, quit, urls, logs, errors and the stand-ins' lines.
		/// </summary>
		public static TextWriter Output = Console.Out;

		public static bool HasQuit { get; internal set; }

		public static void AddScene(string name, Action build)
		{
			mScenes[name] = build;
		}

		/// <summary>
		/// The old scene's objects are gone; the builder makes all objects first, then every active
		/// one wakes in creation order.
		/// </summary>
		public static void LoadScene(string name)
		{
			if (!mScenes.ContainsKey(name))
			{
				Print("error Level '" + name + "' couldn't be loaded");
				return;
			}
			mObjects.Clear();
			Input.mPressInScene = false;
			mLevelName = name;
			Print("scene " + name);
			mBuilding = true;
			try
			{
				mScenes[name]();
			}
			finally
			{
				mBuilding = false;
			}
			foreach (GameObject go in mObjects.ToArray())
			{
				if (go.mActive)
				{
					go.Wake();
				}
			}
		}

		/// <summary>
		/// A prefab asset: it gets no callbacks, is never drawn and is found by no search.
		/// </summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			mObjects.Remove(go);
			go.mIsAsset = true;
			return go;
		}

		/// <summary>
		/// One frame of 1/30 s: Start on every live script not started yet (all before any Update),
		/// Update, LateUpdate, the sounds' clocks, OnPreRender on each camera's object, OnGUI, and
		/// then a level load that was asked for.
		/// </summary>
		public static void Frame()
		{
			Time.frameCount++;
			List<MonoBehaviour> pending;
			do
			{
				pending = Behaviours().FindAll(delegate(MonoBehaviour b) { return !b.mStarted; });
				foreach (MonoBehaviour behaviour in pending)
				{
					if (!behaviour.mStarted && IsLive(behaviour))
					{
						behaviour.mStarted = true;
						Call(behaviour, "Start");
					}
				}
			} while (pending.Count > 0);
			Send("Update");
			Send("LateUpdate");
			foreach (AudioSource source in Components<AudioSource>())
			{
				source.Advance(Time.deltaTime);
			}
			foreach (Camera camera in Components<Camera>())
			{
				foreach (Component component in camera.gameObject.mComponents.ToArray())
				{
					Call(component, "OnPreRender");
				}
			}
			// As in the engine, OnGUI runs once for the frame's input event, where GUI.Button can
			// fire, and once more to repaint; the repaint is what the screen shows.
			if (Input.mDown || Input.mUp || Input.mKeys.Count > 0)
			{
				GUI.mRepaint = false;
				Send("OnGUI");
			}
			GUI.mRepaint = true;
			mGUICalls.Clear();
			Send("OnGUI");
			Input.mDown = false;
			Input.mUp = false;
			Input.mKeys.Clear();
			if (mNextLevel != null)
			{
				string next = mNextLevel;
				mNextLevel = null;
				LoadScene(next);
			}
		}

		/// <summary>
		/// The touch screen, in GUI points (origin top-left).
		/// </summary>
		public static void Press(float x, float y)
		{
			Move(x, y);
			Input.mPressPosition = Input.mPosition;
			Input.mPressInScene = true;
			Input.mHeld = true;
			Input.mDown = true;
		}

		public static void Move(float x, float y)
		{
			Input.mPosition = new Vector3(x, Screen.height - y, 0);
		}

		public static void Release()
		{
			Input.mHeld = false;
			Input.mUp = true;
		}

		public static void PressKey(KeyCode key)
		{
			Input.mKeys.Add(key);
		}

		/// <summary>
		/// Each GUI call of the last frame: "button|label|texture X Y W H CONTENT".
		/// </summary>
		public static List<string> GUICalls
		{
			get { return mGUICalls; }
		}

		public static List<GameObject> ActiveObjects
		{
			get { return mObjects.FindAll(delegate(GameObject go) { return go.mActive; }); }
		}

		public static List<AudioSource> PlayingSounds
		{
			get { return Components<AudioSource>().FindAll(delegate(AudioSource s) { return s.isPlaying; }); }
		}

		public static SortedDictionary<string, int> Prefs
		{
			get { return PlayerPrefs.mInts; }
		}

		/// <summary>
		/// Enabled components of type T on active objects, in creation order.
		/// </summary>
		public static List<T> Components<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in ActiveObjects)
			{
				foreach (Component component in go.mComponents)
				{
					if (component is T && (!(component is Behaviour) || ((Behaviour)component).mEnabled))
					{
						found.Add((T)component);
					}
				}
			}
			return found;
		}

		internal static void Print(string line)
		{
			Output.WriteLine(line);
		}

		/// <summary>
		/// Runs a script's callback found by name on its class or a base class, private ones
		/// included; an exception is printed and the frame goes on.
		/// </summary>
		internal static void Call(Component component, string message)
		{
			if (!(component is MonoBehaviour) || component.mDestroyed)
			{
				return;
			}
			MethodInfo method = Find(component.GetType(), message);
			if (method == null)
			{
				return;
			}
			try
			{
				method.Invoke(component, null);
			}
			catch (TargetInvocationException e)
			{
				string where = (e.InnerException.StackTrace ?? "").Trim().Split('\n')[0];
				Print("error " + e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + component.GetType().Name + "." + message + ") " + where);
			}
		}

		private static MethodInfo Find(Type type, string message)
		{
			string key = type.FullName + "." + message;
			MethodInfo method;
			if (!mMethods.TryGetValue(key, out method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				mMethods[key] = method;
			}
			return method;
		}

		private static List<MonoBehaviour> Behaviours()
		{
			return Components<MonoBehaviour>();
		}

		private static bool IsLive(MonoBehaviour behaviour)
		{
			return !behaviour.mDestroyed && behaviour.mEnabled && behaviour.gameObject.mActive;
		}

		private static void Send(string message)
		{
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				if (behaviour.mStarted && IsLive(behaviour))
				{
					Call(behaviour, message);
				}
			}
		}
	}

	public static class Time
	{
		public static float deltaTime
		{
			get { return 1.0f / 30.0f; }
		}

		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int width
		{
			get { return 800; }
		}

		public static int height
		{
			get { return 480; }
		}
	}

	public enum KeyCode
	{
		Escape,
		Menu
	}

	/// <summary>
	/// Mouse and touch in screen coordinates (origin bottom-left); button 0 only.
	/// </summary>
	public static class Input
	{
		internal static Vector3 mPosition;
		internal static bool mHeld;
		internal static bool mDown;
		internal static bool mUp;
		internal static Vector3 mPressPosition;
		internal static bool mPressInScene;
		internal static List<KeyCode> mKeys = new List<KeyCode>();

		public static Vector3 mousePosition
		{
			get { return mPosition; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mDown;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return mKeys.Contains(key);
		}
	}

	public class AsyncOperation
	{
	}

	public static class Application
	{
		public static string loadedLevelName
		{
			get { return Engine.mLevelName; }
		}

		/// <summary>
		/// The load happens at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Engine.mNextLevel = name;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			LoadLevel(name);
			return new AsyncOperation();
		}

		public static void OpenURL(string url)
		{
			Engine.Print("url " + url);
		}

		public static void Quit()
		{
			if (Engine.HasQuit)
			{
				return;
			}
			Engine.Print("quit");
			Engine.HasQuit = true;
		}
	}

	/// <summary>
	/// Kept in memory for the run.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static SortedDictionary<string, int> mInts = new SortedDictionary<string, int>();

		public static bool HasKey(string key)
		{
			return mInts.ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return mInts.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			mInts[key] = value;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Print("log " + message);
		}
	}
}
