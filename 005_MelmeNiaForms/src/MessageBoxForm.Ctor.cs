namespace MelmeNia.Forms
{
	public partial class MessageBoxForm
	{
		/// <summary>
		/// Builds the controls.
		/// </summary>
		public MessageBoxForm()
		{
			InitializeComponent();
		}
	}
}
