using System;

namespace Thorlabs.TSI.CoreInterfaces
{
	/// <summary>
	/// Receives the messages that the application logs.
	/// </summary>
	public interface ILogger : IDisposable
	{
		/// <summary>
		/// Logs a message and its details, if any.
		/// </summary>
		void ReportMessage(string message, string details, MessageTypeHint hint);
	}
}
