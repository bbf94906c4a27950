/*
 * Each test runs the player program, player.dll beside the test assembly, as a child process under
 * dotnet. Before the run it seeds a temporary prefs file, named to the player through PLAYERPREFS,
 * and sets HTTP_PROXY. It then writes the commands to standard input and reads everything printed
 * until the player exits. The helpers pick results out of that output: the block printed by the
 * last show, one object's line, the numbers inside a line, and keys of the prefs file as the run
 * left it.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Plays the game as a player would: the player program on typed commands, from the prefs given.
public class Game {
	/// <summary>
	/// Each chain builds on the one before and runs a frame after each scene change; ToTown also
	/// closes the tutorial panel that the first game opens.
	/// </summary>
	protected const string ToCars = "click MenuScript OpenNextScene\nrun 0.1";
	protected const string ToLevels = ToCars + "\nclick ChangeCar OpenNextScene\nrun 0.1";
	protected const string ToTown = ToLevels + "\nclick ChangeLevel OpenNextScene1\nrun 0.1\nclick MainControl CloseTutorialPanel";
	/// <summary>
	/// Tests may replace this before calling Play, as the clock test does to route the player's
	/// HTTP through its own local server.
	/// </summary>
	protected string proxy = "http://127.0.0.1:9";
	/// <summary>
	/// GetTempFileName creates the file at once, so every instance has its own prefs file from the
	/// start.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();

	protected string Play(string startPrefs, params string[] commands) {
		// The prefs are written in the stub's key=value line format, for example
		// "money=20000\ncar2=1".
		File.WriteAllText(prefs, startPrefs);
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "player.dll")) {
			RedirectStandardInput = true,
			RedirectStandardOutput = true
		};
		start.Environment["PLAYERPREFS"] = prefs;
		start.Environment["HTTP_PROXY"] = proxy;
		using Process player = Process.Start(start);
		// Closing input ends the command list. ReadToEnd comes before WaitForExit so a full output
		// pipe cannot stall the player.
		player.StandardInput.Write(string.Join("\n", commands) + "\n");
		player.StandardInput.Close();
		string output = player.StandardOutput.ReadToEnd();
		player.WaitForExit();
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	protected string[] Show(string startPrefs, params string[] commands) {
		return LastShown(Play(startPrefs, commands.Append("show").ToArray()));
	}

	// What the last `show` in the output lists, the scene's name first.
	protected static string[] LastShown(string output) {
		string[] lines = output.Split('\n');
		// The slice runs from the last line that is a scene name to the end of the output.
		return lines[Array.FindLastIndex(lines, l => Regex.IsMatch(l, "^(menu|change_car|change_level|game[12])$"))..];
	}

	protected static string Line(string[] shown, string name) {
		// The name must be the whole line or be followed by a space, so "Banner1" does not pick up
		// a line for "Banner10".
		return shown.FirstOrDefault(l => l == name || l.StartsWith(name + " "));
	}

	// The i-th number after the word in the line.
	protected static float Number(string line, string word, int i = 0) {
		// Matching starts at the first occurrence of the word. For "Effect(Clone) at (0.00, 1.00,
		// 2.00) rot (90.00, 0.00, 0.00)", Number(l, " at ", 2) gives 2 and Number(l, "rot") gives
		// 90.
		return float.Parse(Regex.Matches(line[line.IndexOf(word)..], @"-?\d+(\.\d+)?")[i].Value, CultureInfo.InvariantCulture);
	}

	protected string Pref(string key) {
		// Gives null when the key is absent from the file the player left.
		return File.ReadAllLines(prefs).Select(l => l.Split('=', 2)).FirstOrDefault(p => p[0] == key)?[1];
	}
}
