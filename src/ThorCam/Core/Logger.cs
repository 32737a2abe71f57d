using System;
using System.IO;
using Thorlabs.TSI.CoreInterfaces;

namespace Thorlabs.TSI.Core
{
	/// <summary>
	/// Appends the messages it is given to a log file, one line each.
	/// </summary>
	public class Logger : ILogger
	{
		private StreamWriter m_writer;

		/// <summary>
		/// Opens the log file for appending; throws when it can't be opened.
		/// </summary>
		public Logger(string path)
		{
			// Opens with append set, so each run adds to the same file instead of overwriting what
			// earlier runs wrote.
			m_writer = new StreamWriter(path, true);
		}

		/// <summary>
		/// Writes the date and time and the message, then the details where there are any, and flushes them.
		/// </summary>
		public void ReportMessage(string message, string details, MessageTypeHint hint)
		{
			// Keeps a message and its details together when several threads report at once.
			lock (m_writer)
			{
				m_writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, message);
				if (!String.IsNullOrEmpty(details))
				{
					m_writer.WriteLine(details);
				}
				// Flushes each message so it is on disk even without Dispose.
				m_writer.Flush();
			}
		}

		/// <summary>
		/// Closes the log file.
		/// </summary>
		public void Dispose()
		{
			m_writer.Dispose();
		}
	}
}
