namespace MelmeNia.Forms
{
	public partial class HelpForm
	{
		/// <summary>
		/// Folder of the help pages beside the program, with one sub-folder per language.
		/// </summary>
		private const string m_sHelpFolder = "Help";

		/// <summary>
		/// Builds the controls; Esc closes the help.
		/// </summary>
		public HelpForm()
		{
			InitializeComponent();
			p_evOnEscapeHandler += new System.EventHandler(OnClose);
		}
	}
}
