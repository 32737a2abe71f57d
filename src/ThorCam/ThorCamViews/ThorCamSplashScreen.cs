using System.Drawing;
using System.Windows.Forms;

namespace Thorlabs.TSI.ThorCamViews
{
	/// <summary>
	/// The splash screen shown while ThorCam starts.
	/// </summary>
	public class ThorCamSplashScreen : Form
	{
		/// <summary>
		/// Creates the splash screen showing the given version.
		/// </summary>
		public ThorCamSplashScreen(string version)
		{
			// With no border or title bar, only the label that fills the form shows.
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			Controls.Add(new Label { Text = "ThorCam " + version, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
		}
	}
}
