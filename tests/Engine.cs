using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine stand-in is static: every test class runs in this one collection.
[CollectionDefinition("engine")]
public class EngineCollection { }

// Each test starts from an empty profile in a file of its own. Its commands fail it when they print an
// error of the player's or an exception that the engine caught, except the error that it expects (Refused).
public abstract class PlayerTest
{
	protected PlayerTest()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.GetTempFileName());
		PlayerPrefs.DeleteAll();
	}

	protected static string Exec(params string[] lines)
	{
		string output = string.Concat(lines.Select(Player.Host.Exec));
		Assert.DoesNotMatch("error:|Exception", output);
		return output;
	}

	protected static void Refused(string line, string error)
	{
		Assert.Contains("error: " + error, Player.Host.Exec(line));
	}
}
