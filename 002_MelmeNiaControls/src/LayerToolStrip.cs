/*
 * A tool strip standing for one layer, tiles or objects, that tracks selected, hovered and visible
 * flags and repaints by handing one of four color tables to SetRenderer. The table is chosen from
 * the pair of selected and hovered flags: SetLayerSelection picks by the current hover state,
 * while mouse enter and leave pick by the current selection. Clicking the strip at or beyond x =
 * 28 selects it. SetLayerSelection and SetLayerVisibility raise their events only when the value
 * actually changes, tagged with the type set by SetLayerType.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MelmeNia.Data;
using MelmeNia.Resources;

namespace MelmeNia.Controls
{
	public class LayerToolStrip : CustomToolStrip
	{
		#region Constructors

		public LayerToolStrip()
		{
			// Matches the starting state of the flags: not selected and not hovered.
			this.SetRenderer(s_professionalTSColorTableSelUnselUsed);
		}

		#endregion

		#region Nested Classes

		/// <summary>
		/// Orange gradient with a white border, used while selected and not hovered.
		/// </summary>
		private class HLayerToolStripProfessionalColorTableSelectedAndUnused : ProfessionalColorTable
		{
			public override Color ToolStripBorder { get { return Color.FromArgb(255, 255, 255); } }
			public override Color ToolStripGradientBegin { get { return Color.FromArgb(255, 220, 150); } }
			public override Color ToolStripGradientMiddle { get { return Color.FromArgb(255, 195, 115); } }
			public override Color ToolStripGradientEnd { get { return Color.FromArgb(255, 171, 83); } }
		}

		/// <summary>
		/// Near-white gradient, used while neither selected nor hovered.
		/// </summary>
		private class HLayerToolStripProfessionalColorTableUnselectedAndUnused : ProfessionalColorTable
		{
			public override Color ToolStripBorder { get { return Color.FromArgb(255, 255, 255); } }
			public override Color ToolStripGradientBegin { get { return Color.FromArgb(255, 255, 255); } }
			public override Color ToolStripGradientMiddle { get { return Color.FromArgb(235, 245, 245); } }
			public override Color ToolStripGradientEnd { get { return Color.FromArgb(225, 235, 235); } }
		}

		/// <summary>
		/// Used while hovered but not selected: a grey border and a gradient slightly lighter than
		/// the resting unselected table.
		/// </summary>
		private class HLayerToolStripProfessionalColorTableUnselectedAndHovered : ProfessionalColorTable
		{
			public override Color ToolStripBorder { get { return Color.FromArgb(245, 245, 245); } }
			public override Color ToolStripGradientBegin { get { return Color.FromArgb(255, 255, 255); } }
			public override Color ToolStripGradientMiddle { get { return Color.FromArgb(245, 255, 255); } }
			public override Color ToolStripGradientEnd { get { return Color.FromArgb(235, 245, 245); } }
		}

		/// <summary>
		/// Used while selected and hovered: each gradient stop is ten above the resting selected
		/// table in green and blue, e.g. the begin color 255,220,150 becomes 255,230,160.
		/// </summary>
		private class HLayerToolStripProfessionalColorTableSelectedAndHovered : ProfessionalColorTable
		{
			public override Color ToolStripBorder { get { return Color.FromArgb(245, 245, 245); } }
			public override Color ToolStripGradientBegin { get { return Color.FromArgb(255, 230, 160); } }
			public override Color ToolStripGradientMiddle { get { return Color.FromArgb(255, 205, 125); } }
			public override Color ToolStripGradientEnd { get { return Color.FromArgb(255, 181, 93); } }
		}

		#endregion

		#region Public Types

		public enum ELayerType
		{
			eTiles,
			eObjects
		};

		/// <summary>
		/// In this class the CDrawingSet argument of both events is always passed as null.
		/// </summary>
		public delegate void DLayerSelectionChanged (ELayerType i_eLayerType, bool i_bSelected, Data.CDrawingSet i_oSelectedDrawing);
		public delegate void DLayerVisibilityChanged (ELayerType i_eLayerType, bool i_bVisible, Data.CDrawingSet i_oSelectedDrawing);

		#endregion

		#region Private Variables

		/// <summary>
		/// Holds the unselected, not-hovered table; the next field holds the selected, not-hovered
		/// one.
		/// </summary>
		private static readonly ProfessionalColorTable s_professionalTSColorTableSelUnselUsed = new HLayerToolStripProfessionalColorTableUnselectedAndUnused();
		private static readonly ProfessionalColorTable s_professionalTSColorTableSelUsed = new HLayerToolStripProfessionalColorTableSelectedAndUnused();
		private static readonly ProfessionalColorTable s_professionalTSColorTableUnselHov = new HLayerToolStripProfessionalColorTableUnselectedAndHovered();
		private static readonly ProfessionalColorTable s_professionalTSColorTableSelHov = new HLayerToolStripProfessionalColorTableSelectedAndHovered();

		/// <summary>
		/// Defaults to eTiles until SetLayerType is called; it only tags the raised events.
		/// </summary>
		private ELayerType m_eLayerType;
		/// <summary>
		/// Starts true; visibility is only reported through the event and never changes which table
		/// is rendered.
		/// </summary>
		private bool m_bVisible = true;
		private bool m_bSelected;
		/// <summary>
		/// Set by mouse enter and leave so that a selection change keeps the hovered look while the
		/// pointer is over the strip.
		/// </summary>
		private bool m_bHovered;

		#endregion

		#region Delegates

		public event DLayerSelectionChanged p_evLayerSelectionChanged;
		public event DLayerVisibilityChanged p_evLayerVisibilityChanged;

		#endregion

		#region Public Setters and Getters

		public bool p_bSelected { get { return m_bSelected; } }
		public bool p_bVisible { get { return m_bVisible; } }

		#endregion

		#region Public Setters

		public void SetLayerType(ELayerType i_eLayerType)
		{
			this.m_eLayerType = i_eLayerType;
		}

		public void SetLayerSelection(bool i_bSelected)
		{
			// A call with the current value does nothing, so the renderer is not reset and the
			// event is not raised again.
			if (m_bSelected != i_bSelected)
			{
				m_bSelected = i_bSelected;

				if (m_bSelected)
				{
					if (m_bHovered)
					{
						this.SetRenderer(s_professionalTSColorTableSelHov);
					}
					else
					{
						this.SetRenderer(s_professionalTSColorTableSelUsed);
					}
				}
				else
				{
					if (m_bHovered)
					{
						this.SetRenderer(s_professionalTSColorTableUnselHov);
					}
					else
					{
						this.SetRenderer(s_professionalTSColorTableSelUnselUsed);
					}
				}

				if (this.p_evLayerSelectionChanged != null)
					this.p_evLayerSelectionChanged(this.m_eLayerType, m_bSelected, null);
			}
		}

		public void SetLayerVisibility(bool i_bVisible)
		{
			if (m_bVisible != i_bVisible)
			{
				m_bVisible = i_bVisible;

				// Only raises the event; the strip's look does not depend on visibility.
				if (this.p_evLayerVisibilityChanged != null)
					this.p_evLayerVisibilityChanged(this.m_eLayerType, m_bVisible, null);
			}
		}

		#endregion

		#region Event Handlers

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);

			// A click that was not raised with mouse data carries no position and is ignored.
			MouseEventArgs args = e as MouseEventArgs;

			if (args != null)
			{
				// Clicks left of x = 28 leave the selection alone; a click only ever passes true,
				// so it never deselects, and clicking an already selected strip changes nothing.
				if (args.X >= 28)
				{
					this.SetLayerSelection(true);
				}
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);

			m_bHovered = true;

			// Entering keeps the current selection state and switches to its hovered table.
			if (m_bSelected)
			{
				this.SetRenderer(s_professionalTSColorTableSelHov);
			}
			else
			{
				this.SetRenderer(s_professionalTSColorTableUnselHov);
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			m_bHovered = false;

			// Leaving returns to the resting table for the current selection state.
			if (m_bSelected)
			{
				this.SetRenderer(s_professionalTSColorTableSelUsed);
			}
			else
			{
				this.SetRenderer(s_professionalTSColorTableSelUnselUsed);
			}
		}

		#endregion
	}
}
