using System;
using System.Globalization;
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

	/// <summary>From the menu into a skirmish map (btn_WideOpen, btn_TwoHills ...), past its setup.</summary>
	public void Skirmish(string button)
	{
		Do("click btn_SinglePlayer", "click " + button, "seconds 3");
	}

	public static Spawner Side(bool local)
	{
		foreach(Spawner s in (Spawner[])UnityEngine.Object.FindObjectsOfType(typeof(Spawner)))
			if(s.isLocalPlayer == local) return s;
		return null;
	}

	/// <summary>Pans the camera as a player does, with the pointer at the screen's edge, until it shows x.</summary>
	public void ScrollTo(float x)
	{
		Transform cam = Camera.main.transform;
		for(int i = 0; i < 200 && Mathf.Abs(cam.position.x - x) > 1; i++)
			Do("move " + (cam.position.x + (x > cam.position.x ? 16.5f : -16.5f)).ToString(CultureInfo.InvariantCulture) + " 5");
		Do("move " + cam.position.x.ToString(CultureInfo.InvariantCulture) + " 5");
	}

	/// <summary>How the player names this object: "name#k" for the k-th of its name, as 'list' shows.</summary>
	public static string NameOf(GameObject target)
	{
		int k = 0;
		foreach(GameObject go in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			if(go.name == target.name && ++k > 0 && go == target) break;
		return target.name + "#" + k;
	}

	/// <summary>Lets the game run, second by second, until done holds, recruiting hurlers and defenders to hold the line.</summary>
	public void Hold(Spawner local, System.Func<bool> done, int seconds, int keepCredits = 0)
	{
		for(int i = 0; i < seconds && !done(); i++)
		{
			string recruit = i % 2 == 0 ? "btn_Hurler" : "btn_Defender";
			if(Find(recruit).GetComponent<UnityEngine.UI.Button>().interactable && local.credits >= keepCredits + 150) Do("click " + recruit);
			Do("seconds 1");
		}
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }
	public static string Text(string name) { return Find(name).GetComponent<Text>().text; }

	public void Dispose() { Console.SetOut(console); }
}
