// Drives the host's own scenes and assets frame by frame in the engine stand-in.
using System;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	static bool registered;
	readonly TextWriter console = Console.Out;

	/// <summary>What the game logged, Debug.Log lines included.</summary>
	protected readonly StringWriter log = new StringWriter();

	protected Play()
	{
		if (!registered)
		{
			Scenes.Register();
			registered = true;
		}
		PlayerPrefs.DeleteAll();
		Advertisement.ready = true;
		Advertisement.outcome = ShowResult.Finished;
		Social.localUser.refuses = false;
		PlayGamesPlatform.Instance.RealTime.Leave();
		UnityEngine.Random.InitState(7);
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		PlayGamesPlatform.Instance.RealTime.Leave();
	}

	protected static void Load(int scene) { Engine.Start(scene); }

	protected static void Run(float seconds) { Engine.Run(seconds); }

	protected static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active object named " + name);
		return go;
	}

	/// <summary>Clicks as the host does, then runs a frame.</summary>
	protected static void Click(string name)
	{
		Engine.Click(Find(name));
		Engine.Frame();
	}

	protected static string Text(string name) { return Find(name).GetComponent<Text>().text; }

	/// <summary>The menu first, whose sign-in object carries the room listener into the game, then
	/// Play; the run has started when this returns.</summary>
	protected static void StartRun()
	{
		Load(0);
		Click("Play");
		Engine.Frame();
	}
}
