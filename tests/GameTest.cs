using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in and the scripts keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh run of the game: every static of the game and the stand-in goes
/// back to its first value (collections, arrays and the stand-in's own objects new), the example's scenes are
/// registered, and the test fails if the player printed an error line.
/// </summary>
public abstract class GameTest : IDisposable
{
	private static Dictionary<FieldInfo, object> mFirstValues;

	protected StringWriter mOutput = new StringWriter();

	protected GameTest()
	{
		if (mFirstValues == null)
		{
			mFirstValues = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(GameLogic).Assembly.GetTypes())
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly && !type.IsGenericTypeDefinition)
					{
						mFirstValues[field] = field.GetValue(null);
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> first in mFirstValues)
		{
			object value = first.Value;
			if (value is Array)
			{
				value = Array.CreateInstance(value.GetType().GetElementType(), ((Array)value).Length);
			}
			else if (value is System.Collections.ICollection || (value != null && !value.GetType().IsValueType && value.GetType().Assembly == typeof(GameLogic).Assembly))
			{
				value = Activator.CreateInstance(value.GetType(), true);
			}
			first.Key.SetValue(null, value);
		}
		Engine.Output = mOutput;
		Scenes.Register();
	}

	public void Dispose()
	{
		Assert.DoesNotContain("\nerror", "\n" + mOutput);
	}

	protected string Output
	{
		get { return mOutput.ToString(); }
	}
}

/// <summary>
/// Plays as a user does, through the example's commands and screen.
/// </summary>
public abstract class PlayTest : GameTest
{
	protected void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Run(command);
		}
	}

	protected List<string> Screen
	{
		get { return Program.ScreenLines(); }
	}

	protected bool Shows(string line)
	{
		return Screen.Exists(delegate(string shown) { return shown.StartsWith(line); });
	}

	/// <summary>
	/// Taps the middle of the button last drawn with this content.
	/// </summary>
	protected void Tap(string content)
	{
		string button = Engine.GUICalls.FindLast(delegate(string call) { return call.StartsWith("button ") && call.EndsWith(" " + content); });
		Assert.True(button != null, "no button " + content + " in:\n" + string.Join("\n", Engine.GUICalls));
		float[] rect = Array.ConvertAll(button.Split(' ', 6), delegate(string word) { float number; float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number); return number; });
		Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", rect[1] + rect[3] / 2, rect[2] + rect[4] / 2));
	}

	protected void ToMainMenu()
	{
		Engine.LoadScene("MainMenu");
		Run("wait 4", "tap 400 240", "wait 3");
	}

	/// <summary>
	/// With the guides off and the level open, from the main menu into a story level, past its comic.
	/// </summary>
	protected void PlayWithoutGuides(int level)
	{
		PlayerPrefs.SetInt("GuidesOn", 0);
		PlayerPrefs.SetInt("LevelAvailble", level);
		ToMainMenu();
		Tap("mPlayStory");
		Tap("Level" + level + "Open");
		Run("wait 0.1", "drag 700 240 100 240", "drag 700 240 100 240", "drag 700 240 100 240");
		Tap("mContinue");
		Run("wait 0.1");
	}

	protected void Swipe(GestureAction action)
	{
		switch (action)
		{
			case GestureAction.PunchRight: Run("drag 300 240 500 240"); break;
			case GestureAction.PunchLeft: Run("drag 500 240 300 240"); break;
			case GestureAction.PunchUp: Run("drag 400 340 400 140"); break;
			case GestureAction.PunchDown: Run("drag 400 140 400 340"); break;
		}
	}

	/// <summary>
	/// Runs frames until an enemy is the punch target at x at most maxX, and returns it.
	/// </summary>
	protected Enemy WaitForTarget(float maxX)
	{
		for (int frame = 0; frame < 3000; frame++)
		{
			Enemy target = GameLogic.EnemyInRange;
			if (target != null && target.Position.x <= maxX)
			{
				return target;
			}
			Engine.Frame();
		}
		throw new Exception("no enemy came in range");
	}

	protected Enemy KillNext()
	{
		Enemy target = WaitForTarget(2.4f);
		Swipe(target.mKillAction);
		return target;
	}

	/// <summary>
	/// Runs frames until the screen shows the line, at most the given seconds.
	/// </summary>
	protected void WaitFor(string line, float seconds)
	{
		for (int frame = 0; frame < seconds * 30 && !Shows(line); frame++)
		{
			Engine.Frame();
		}
		Assert.True(Shows(line), "never showed " + line + " in:\n" + string.Join("\n", Screen));
	}

	/// <summary>
	/// The screen's lines for sprites of objects whose name starts so.
	/// </summary>
	protected List<string> Sprites(string name)
	{
		return Screen.FindAll(delegate(string line) { return line.StartsWith("sprite " + name); });
	}
}
