using System;
using System.Windows.Forms;

namespace Thorlabs.TSI.ThorCamCore
{
	/// <summary>
	/// Shows messages to the user.
	/// </summary>
	public static class MessageReporter
	{
		/// <summary>
		/// Shows a modal message box with the message and its details, captioned with the message type.
		/// </summary>
		public static void ReportMessage(IWin32Window owner, string message, string details, MessageType type)
		{
			// Details follow a blank line, and null details add nothing after it. The icon is
			// Warning whatever the type.
			MessageBox.Show(owner, message + Environment.NewLine + Environment.NewLine + details, type.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
	}
}
