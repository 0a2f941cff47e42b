using System;

// The start: builds the scenes, loads "Main" and plays the engine's part for typed commands.
public static class Program
{
	public static void Main()
	{
		Host.Start(Environment.TickCount);
		Console.WriteLine("Type 'help' for the commands.");
		string line;
		while((line = Console.ReadLine()) != null)
		{
			if(!Host.Do(line)) break;
		}
	}
}
