using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's scene and loop on a fresh profile, driven by the commands a player types.
public abstract class Play
{
	protected readonly Player Game;

	/// <summary>
	/// The billing answer is static, so it is reset here to keep a paid answer from one test out of
	/// the next.
	/// </summary>
	protected Play()
	{
		Unibiller.AnswerPaid = false;
		UnityEngine.Random.seed = 1;
		// A temp name whose file is then deleted, so each test starts its own empty profile.
		string prefs = Path.GetTempFileName();
		File.Delete(prefs);
		Game = new Player(prefs);
	}

	protected void Do(params string[] lines)
	{
		foreach (string line in lines) Game.Run(line);
	}

	// What the example prints while it runs the commands.
	protected string Out(params string[] lines) => Capture(() => Do(lines));

	protected static string Capture(Action act, StringWriter log = null)
	{
		TextWriter was = Console.Out;
		log = log ?? new StringWriter();
		Console.SetOut(log);
		// The console is restored even when a command throws, so later output is not lost.
		try { act(); } finally { Console.SetOut(was); }
		return log.ToString();
	}

	/// <summary>
	/// GameObject.Find returns only active objects, and tests also check hidden ones, so Host.Find
	/// is asked next.
	/// </summary>
	protected static GameObject Find(string name) => GameObject.Find(name) ?? Host.Find(name);
	protected static string Label(string name) => Find(name).GetComponent<UILabel>().text;
	protected static MainCarScript Main => GameObject.Find("Car").GetComponent<MainCarScript>();
	protected static Save_score Saves => Main.saves;

	// The start swing is over and the tutorial skipped: the car is driveable.
	protected void Started() => Do("wait 6", "tap SkipTutorial_Btn");
}
