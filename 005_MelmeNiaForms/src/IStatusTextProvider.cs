namespace MelmeNia.Forms
{
	/// <summary>
	/// Shows a text in the main window's status strip.
	/// </summary>
	public interface IStatusTextProvider
	{
		void SetStatusText(string i_sText);
	}
}
