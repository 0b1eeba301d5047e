using System.Windows.Forms;

namespace MelmeNia.Controls
{
	/// <summary>
	/// ToolStrip whose look is set from a professional colour table, drawn with square edges.
	/// </summary>
	public class CustomToolStrip : ToolStrip
	{
		#region Public Methods

		public void SetRenderer(ProfessionalColorTable i_oColorTable)
		{
			ToolStripProfessionalRenderer oRenderer = new ToolStripProfessionalRenderer(i_oColorTable);
			oRenderer.RoundedEdges = false;
			this.Renderer = oRenderer;
		}

		#endregion
	}
}
