using System.Windows.Forms;
using Thorlabs.TSI.CoreInterfaces;

namespace Thorlabs.TSI.ThorCamViews
{
	/// <summary>
	/// ThorCam's main window; a plain stand-in, as the camera views are not part of this code.
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// Creates the main window, which reports through the logger, when there is one, that ThorCam has started.
		/// </summary>
		public MainForm(ILogger logger, string version)
		{
			Text = "ThorCam " + version;
			Load += delegate { logger?.ReportMessage(Text + " started", null, MessageTypeHint.None); };
		}
	}
}
