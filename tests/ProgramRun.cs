using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace FairyScroll.Tests
{
	/// <summary>
	/// Runs the built program as its user does: mono FairyScroll.exe in a folder of its own that
	/// holds the packages, with an input script on standard input.
	/// </summary>
	public sealed class ProgramRun
	{
		static readonly string BuildDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src/bin/Debug/net48"));

		public string Dir { get; } = Path.Combine(Path.GetTempPath(), "fs-" + Guid.NewGuid().ToString("N"));
		public string[] Lines { get; private set; } = new string[0];
		public int ExitCode { get; private set; }
		readonly string Exe = Path.Combine(BuildDir, "FairyScroll.exe");

		/// <summary>Runs examples/'s stage editor part with examples/ as current folder.</summary>
		public static ProgramRun EditorPart() => new ProgramRun(Path.Combine(BuildDir, "../../../../examples"));

		ProgramRun(string examples)
		{
			Dir = examples;
			Exe = Path.Combine(examples, "bin/Debug/net48/EditorPart.exe");
		}

		public ProgramRun()
		{
			Directory.CreateDirectory(Dir);
			foreach (var pack in Directory.GetFiles(BuildDir, "*.pack"))
				System.IO.File.Copy(pack, Path.Combine(Dir, Path.GetFileName(pack)));
		}

		/// <summary>Runs the program once; the files it leaves stay in Dir for the next run.</summary>
		public ProgramRun Start(string script, string joystick = null, string arguments = "")
		{
			var info = new ProcessStartInfo("mono", "\"" + Exe + "\" " + arguments)
			{
				WorkingDirectory = Dir,
				UseShellExecute = false,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
			};
			info.EnvironmentVariables.Remove("ASD_JOYSTICK");
			if (joystick != null) info.EnvironmentVariables["ASD_JOYSTICK"] = joystick;
			using (var p = Process.Start(info))
			{
				p.StandardInput.Write(script.Replace("\r", ""));
				p.StandardInput.Close();
				Lines = p.StandardOutput.ReadToEnd().Split('\n');
				p.WaitForExit();
				ExitCode = p.ExitCode;
			}
			return this;
		}

		/// <summary>Frames that bring a first start from the logo to the title's input.</summary>
		public const string ToTitle = "300\n";

		public string File(string name) => System.IO.File.ReadAllText(Path.Combine(Dir, name));

		public int Index(string line, int from = 0) => Array.FindIndex(Lines, from, l => l.StartsWith(line));

		public string LastText(string contains) => Lines.LastOrDefault(l => l.StartsWith("text ") && l.Contains(contains));
	}
}
