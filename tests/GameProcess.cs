using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
	/// <summary>
	/// Runs the game as a player does: the example program, fed commands on standard input, with its
	/// own PlayerPrefs file. Returns what it printed.
	/// </summary>
	public sealed class GameProcess : IDisposable
	{
		public readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "bees-" + Guid.NewGuid().ToString("N") + ".prefs");

		public string Play(params string[] in_Commands)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				WorkingDirectory = AppContext.BaseDirectory,
			};
			start.Environment["PLAYERPREFS_PATH"] = PrefsPath;
			using (Process process = Process.Start(start))
			{
				process.StandardInput.Write(string.Join("\n", in_Commands) + "\n");
				process.StandardInput.Close();
				process.ErrorDataReceived += (s, e) => { };
				process.BeginErrorReadLine();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		public string Prefs()
		{
			return File.Exists(PrefsPath) ? File.ReadAllText(PrefsPath) : "";
		}

		public void Dispose()
		{
			File.Delete(PrefsPath);
		}
	}
}
