using System;
using System.Collections.Generic;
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
