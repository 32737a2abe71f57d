namespace Thorlabs.TSI.CoreInterfaces
{
	/// <summary>
	/// The kind of a logged message.
	/// </summary>
	public enum MessageTypeHint
	{
		/// <summary>
		/// The only value; Logger ignores the hint.
		/// </summary>
		None
	}
}
