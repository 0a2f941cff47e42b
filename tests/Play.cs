using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one per process: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example as the player does and types commands into it; what it prints is kept.</summary>
public sealed class Play : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	public Play(int seed = 1)
	{
		Console.SetOut(output);
		Host.Start(seed);
	}

	public string Printed { get { return output.ToString(); } }

	/// <summary>Types the commands, one a line, and returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		int start = output.GetStringBuilder().Length;
		foreach(string command in commands) Host.Do(command);
		return output.ToString().Substring(start);
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }
	public static string Text(string name) { return Find(name).GetComponent<Text>().text; }

	public void Dispose() { Console.SetOut(console); }
}
