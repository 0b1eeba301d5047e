namespace MelmeNia.Forms
{
	public partial class LibraryItemForm
	{
		/// <summary>
		/// Builds the controls; Esc works as OnCancel.
		/// </summary>
		public LibraryItemForm()
		{
			InitializeComponent();
			p_evOnEscapeHandler += new System.EventHandler(OnCancel);
		}
	}
}
