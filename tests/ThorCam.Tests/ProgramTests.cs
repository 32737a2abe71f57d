/*
 * Runs ThorCam's entry point, as a separate mono process or on a thread of the test, and uses its
 * monthly log file to check that it starts or refuses a second instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Thorlabs.TSI.Core;
using Xunit;

namespace Thorlabs.ThorCam.Tests
{
	public class ProgramTests
	{
		/// <summary>
		/// Polls the month's log under dataFolder/TSI every 100 ms for up to 300 tries, about 30
		/// seconds, and treats a missing file as empty.
		/// </summary>
		private static string WaitForLog(string dataFolder, string line)
		{
			string path = Path.Combine(dataFolder, "TSI", DateTime.Now.ToString("yyyy-MM") + " ThorCam Log.txt");
			for (int i = 0; i < 300; i++, Thread.Sleep(100))
			{
				string log = File.Exists(path) ? File.ReadAllText(path) : "";
				if (log.Contains(line))
				{
					return log;
				}
			}
			throw new TimeoutException(line);
		}

		[Fact]
		public void StartLogsAndOpensTheMainWindow()
		{
			string home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(Logger).Assembly.Location + "\"") { UseShellExecute = false };
			// With XDG_DATA_HOME removed, the test expects the log under HOME/.local/share, in a
			// new folder each run.
			start.EnvironmentVariables["HOME"] = home;
			start.EnvironmentVariables.Remove("XDG_DATA_HOME");
			using (Process thorCam = Process.Start(start))
			{
				try
				{
					Assert.Contains("executingAssembly=ThorCam", WaitForLog(Path.Combine(home, ".local", "share"), "ThorCam 1.0.0.0 started"));
					Assert.False(thorCam.HasExited);
				}
				finally
				{
					// Runs even when an assertion fails, so the started process doesn't outlive
					// the test.
					thorCam.Kill();
				}
			}
		}

		[Fact]
		public void ASecondInstanceIsRefused()
		{
			string dataFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataFolder);
			// Holding this named mutex makes the entry point find an instance already running.
			using (Mutex mutex = new Mutex(true, "Global\\f390e45a-70a9-40d1-b7bf-3c7b52f45c59"))
			{
				Thread main = new Thread(() => typeof(Logger).Assembly.EntryPoint.Invoke(null, null));
				main.Start();
				WaitForLog(dataFolder, "An instance of ThorCam is already running");
				while (Application.OpenForms.Count == 0)
				{
					Thread.Sleep(100);
				}
				// The first open form is taken to be the refusal's message box; Invoke closes it
				// on the thread that owns it.
				Form box = Application.OpenForms[0];
				box.Invoke(new Action(box.Close));
				Assert.True(main.Join(10000));
			}
		}
	}
}
