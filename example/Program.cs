// The game's start: builds the scenes, loads scene 0 and runs frames at game speed while it reads
// commands, one a line, from standard input (see README).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Frames still to run before another command is taken; set by "wait" and "hold". While it is
	/// above zero the main loop only counts it down.
	/// </summary>
	static int waitFrames;
	/// <summary>
	/// Runs once, on the frame when waitFrames has reached zero and before the next command is
	/// read, then is cleared. "hold" uses it to release the pointer it pressed.
	/// </summary>
	static Action afterWait;

	public static void Main()
	{
		Scenes.Register();
		Engine.Start(0);
		// Standard input is read on a separate background thread so that a blocking ReadLine never
		// stalls the frame loop. The main thread only polls this collection.
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lines.Add(line);
			}
			// At end of input a "quit" is queued, so the loop ends once every earlier line has
			// run.
			lines.Add("quit");
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		for (long frames = 1; ; frames++)
		{
			Engine.Frame();
			// Frame n should finish at n times frameTime seconds after start. If frameTime were
			// 0.02, frame 50 would aim for 1000 ms, and the loop sleeps for whatever time is left.
			// When the loop runs late, ahead is zero or negative and no sleep happens, so later
			// frames catch up.
			long ahead = (long)(frames * Engine.frameTime * 1000) - clock.ElapsedMilliseconds;
			if (ahead > 0)
			{
				Thread.Sleep((int)ahead);
			}
			if (waitFrames > 0)
			{
				waitFrames--;
			}
			else
			{
				if (afterWait != null)
				{
					afterWait();
					afterWait = null;
				}
				// TryTake does not block, so at most one command runs per frame, and none while a
				// wait is counting down.
				if (lines.TryTake(out string line) && !Command(line.Trim()))
				{
					return;
				}
			}
		}
	}

	/// <summary>Runs one command after a frame; false on quit.</summary>
	static bool Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with "#" are skipped without being echoed.
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return true;
		}
		Console.WriteLine("> " + line);
		try
		{
			// The text after the first word is passed on whole, so object and scene names that
			// contain spaces survive. A FormatException from float.Parse or an
			// IndexOutOfRangeException from missing words becomes "bad command" instead of ending
			// the program.
			return Run(words, line.Substring(words[0].Length).Trim());
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			Console.WriteLine("bad command: " + line);
			return true;
		}
	}

	static bool Run(string[] words, string rest)
	{
		switch (words[0])
		{
			case "quit":
				return false;
			case "scene":
				// The argument is taken as a build index if it is a number, otherwise it is looked
				// up in Scenes.Names. IndexOf returns -1 for an unknown name, which the range
				// check then rejects.
				int index = int.TryParse(rest, out int n) ? n : Array.IndexOf(Scenes.Names, rest);
				if (index < 0 || index >= Scenes.Names.Length)
				{
					Console.WriteLine("no scene " + rest);
				}
				else
				{
					SceneManager.LoadScene(index);
				}
				break;
			case "wait":
				waitFrames = Frames(rest);
				break;
			case "click":
				Find(rest, Engine.Click);
				break;
			case "hold":
				// The last word is the hold time and the words between are the object name. For
				// example, "hold Attack 0.5" presses Attack and holds it for Frames("0.5").
				string name = string.Join(" ", words.Skip(1).Take(words.Length - 2));
				Find(name, go =>
				{
					Engine.PointerDown(go);
					// The wait and the release are set only when the object was found, so a
					// missing name neither waits nor leaves a pointer to release.
					waitFrames = Frames(words[words.Length - 1]);
					afterWait = () => Engine.PointerUp(go);
				});
				break;
			case "key":
				// Key names match case-insensitively. Only a key-up is sent.
				if (Enum.TryParse(rest, true, out KeyCode key))
				{
					Engine.KeyUp(key);
				}
				else
				{
					Console.WriteLine("no key " + rest);
				}
				break;
			case "mouse":
				Engine.MouseClick(new Vector2(Number(words[1]), Number(words[2])));
				break;
			case "pinch":
				// Two touches at y 540, moved in opposite directions. With "pinch 100", half is
				// 50: finger 0 moves from 800 to 850 and finger 1 moves from 1120 to 1070, so the
				// gap goes from 320 to 220.
				float half = Number(rest) / 2;
				Engine.Touches(
					new Touch { fingerId = 0, position = new Vector2(800 + half, 540), deltaPosition = new Vector2(half, 0), phase = TouchPhase.Moved },
					new Touch { fingerId = 1, position = new Vector2(1120 - half, 540), deltaPosition = new Vector2(-half, 0), phase = TouchPhase.Moved });
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command " + words[0]);
				break;
		}
		return true;
	}

	static void Find(string name, Action<GameObject> use)
	{
		// GameObject.Find only finds objects that are active in the hierarchy.
		GameObject go = GameObject.Find(name);
		if (go == null)
		{
			Console.WriteLine("no active object named " + name);
		}
		else
		{
			use(go);
		}
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same way in any locale.
	/// </summary>
	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	/// <summary>
	/// The seconds are rounded to whole frames, for example 0.5 s at a frameTime of 0.02 gives 25
	/// frames.
	/// </summary>
	static int Frames(string seconds) { return (int)Math.Round(Number(seconds) / Engine.frameTime); }

	/// <summary>
	/// Each active object with its position (and a camera's size, the z angle when rotated, "hidden"
	/// when its sprite or image is off), then each active text.
	/// </summary>
	static void Show()
	{
		Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
		GameObject[] active = Engine.Objects.Where(o => o.activeInHierarchy).ToArray();
		foreach (GameObject go in active)
		{
			string line = "  " + go.name + " " + go.transform.position;
			Camera camera = go.GetComponent<Camera>();
			if (camera != null)
			{
				line += " size " + camera.orthographicSize.ToString("F2", CultureInfo.InvariantCulture);
			}
			Quaternion q = go.transform.rotation;
			// The rotation about z in degrees, worked out from the quaternion. Values under 0.05
			// are left out, so objects that are not rotated print no angle.
			double z = Math.Atan2(2 * (q.x * q.y + q.w * q.z), q.w * q.w - q.x * q.x + q.y * q.y - q.z * q.z) * 180 / Math.PI;
			if (Math.Abs(z) >= 0.05)
			{
				line += " z " + z.ToString("F1", CultureInfo.InvariantCulture);
			}
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			Image image = go.GetComponent<Image>();
			if ((sprite != null && !sprite.enabled) || (image != null && !image.enabled))
			{
				line += " hidden";
			}
			Console.WriteLine(line);
		}
		// Texts are listed after all the positions. Line breaks are escaped so that each text
		// stays on one output line.
		foreach (Text text in active.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled))
		{
			Console.WriteLine("  text " + text.name + ": " + text.text.Replace("\r", "").Replace("\n", "\\n"));
		}
	}
}
