namespace MelmeNia.Forms
{
	public partial class SaveImageForm
	{
		/// <summary>
		/// Builds the controls; Esc works as CancelButton_Click.
		/// </summary>
		public SaveImageForm()
		{
			InitializeComponent();
			p_evOnEscapeHandler += new System.EventHandler(CancelButton_Click);
		}
	}
}
