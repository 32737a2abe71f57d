namespace Thorlabs.TSI.ThorCamCore
{
	/// <summary>
	/// The kind of a message shown to the user.
	/// </summary>
	public enum MessageType
	{
		/// <summary>
		/// Its name becomes the caption of the message box.
		/// </summary>
		Warning
	}
}
