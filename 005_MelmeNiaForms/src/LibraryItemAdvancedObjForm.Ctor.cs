namespace MelmeNia.Forms
{
	public partial class LibraryItemAdvancedObjForm
	{
		/// <summary>
		/// Builds the controls; Esc works as OnCancel.
		/// </summary>
		public LibraryItemAdvancedObjForm()
		{
			InitializeComponent();
			p_evOnEscapeHandler += new System.EventHandler(OnCancel);
		}
	}
}
