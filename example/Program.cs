// The host that does the engine's part: it loads MainMenu (or the scene named by the first
// argument), reads commands one a line from standard input, runs the frames, and is the touch
// screen and the screen, as text.
//   wait S | tap X Y | drag X1 Y1 X2 Y2 | key NAME | screen | prefs
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		Engine.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
		{
			Run(line);
		}
	}

	public static void Run(string command)
	{
		string[] words = command.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		switch (words[0])
		{
			case "wait":
				Frames((int)Math.Round(Number(words[1]) * 30));
				break;
			case "tap":
				Engine.Press(Number(words[1]), Number(words[2]));
				Frames(1);
				Engine.Release();
				Frames(1);
				break;
			case "drag":
				float x = Number(words[1]), y = Number(words[2]);
				Engine.Press(x, y);
				Frames(1);
				for (int step = 1; step <= 4; step++)
				{
					Engine.Move(x + (Number(words[3]) - x) * step / 4, y + (Number(words[4]) - y) * step / 4);
					Frames(1);
				}
				Engine.Release();
				Frames(1);
				break;
			case "key":
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				Frames(1);
				break;
			case "screen":
				ScreenLines().ForEach(Engine.Output.WriteLine);
				break;
			case "prefs":
				foreach (KeyValuePair<string, int> pref in Engine.Prefs)
				{
					Engine.Output.WriteLine(pref.Key + "=" + pref.Value);
				}
				break;
			default:
				Engine.Output.WriteLine("unknown command: " + command);
				break;
		}
	}

	/// <summary>
	/// What the screen shows: the last frame's GUI calls, the enabled GUITexts, each sprite quad
	/// the sprite managers last pushed to their meshes (its centre and the texel of its sheet cell),
	/// and the playing sounds.
	/// </summary>
	public static List<string> ScreenLines()
	{
		List<string> lines = new List<string>(Engine.GUICalls);
		foreach (GUIText text in Engine.Components<GUIText>())
		{
			lines.Add("text \"" + text.text + "\"");
		}
		foreach (SpriteManager manager in Engine.Components<SpriteManager>())
		{
			Vector3[] vertices = manager.mesh.vertices;
			Vector2[] uv = manager.mesh.uv;
			foreach (Sprite sprite in manager.activeBlocks)
			{
				if (sprite.mv4 >= vertices.Length || vertices[sprite.mv2] == vertices[sprite.mv4])
				{
					continue;
				}
				lines.Add(string.Format(CultureInfo.InvariantCulture, "sprite {0} {1:0.0} {2:0.0} {3:0} {4:0}", sprite.clientTransform.gameObject.name,
					(vertices[sprite.mv2].x + vertices[sprite.mv4].x) / 2, (vertices[sprite.mv2].y + vertices[sprite.mv4].y) / 2,
					uv[sprite.mv2].x * manager.material.mainTexture.width, uv[sprite.mv2].y * manager.material.mainTexture.height));
			}
		}
		foreach (AudioSource source in Engine.PlayingSounds)
		{
			lines.Add(string.Format(CultureInfo.InvariantCulture, "sound {0} {1:0.##}", source.clip.name, source.volume));
		}
		if (AudioListener.pause)
		{
			lines.Add("sound paused");
		}
		return lines;
	}

	private static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.HasQuit; i++)
		{
			Engine.Frame();
		}
	}

	private static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
