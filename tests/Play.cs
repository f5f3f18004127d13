// Test helper: starts the example's host afresh with its output captured, and plays commands.
using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	static readonly StringWriter output = new StringWriter();
	static int mark, start;

	public static string Output => output.ToString().Substring(start);

	public static void Start(params string[] args)
	{
		Console.SetOut(output);
		start = output.GetStringBuilder().Length;
		Host.Setup(args);
		mark = output.GetStringBuilder().Length;
	}

	// Runs each command; returns what was printed since the last call (or since the start's own lines).
	public static string Do(params string[] commands)
	{
		foreach (string c in commands)
			Host.Command(c);
		string all = output.ToString();
		string since = all.Substring(mark);
		mark = all.Length;
		return since;
	}
}
