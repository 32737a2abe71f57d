/*
 * Checks that a Logger appends, so two loggers opened one after the other on one path keep both
 * entries, and that a path it can't open throws.
 */
using System;
using System.IO;
using Thorlabs.TSI.Core;
using Thorlabs.TSI.CoreInterfaces;
using Xunit;

namespace Thorlabs.ThorCam.Tests
{
	public class LoggerTests
	{
		[Fact]
		public void LoggersAppendToTheSameFile()
		{
			string path = Path.GetTempFileName();
			using (ILogger logger = new Logger(path))
			{
				logger.ReportMessage("first", "details", MessageTypeHint.None);
			}
			using (ILogger logger = new Logger(path))
			{
				logger.ReportMessage("second", null, MessageTypeHint.None);
			}
			string log = File.ReadAllText(path);
			Assert.Contains("first", log);
			Assert.Contains("details", log);
			Assert.Contains("second", log);
		}

		[Fact]
		public void AFileThatCannotBeOpenedThrows()
		{
			// The temp path is a folder, not a file, so it can't be opened for writing.
			Assert.ThrowsAny<Exception>(() => new Logger(Path.GetTempPath()));
		}
	}
}
