using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using MelmeNia.Controls;
using Xunit;

namespace MelmeNia.Tests
{
	public class ControlsSmallTests
	{
		[Fact]
		public void HeaderLine_ShowsItsText()
		{
			HeaderLine oHeader = new HeaderLine();
			oHeader.p_sHeaderText = "Size";
			Assert.Equal("Size", oHeader.Controls[0].Text);
		}

		[Fact]
		public void MRUMenuItem_ShowsNumberAndName_ClickReachesHandlerOrNobody()
		{
			MRUMenuItem oItem = new MRUMenuItem(0, "/rooms/plan.fel");
			// The index shows one-based and the name loses its folder and extension, so index 0 of
			// "/rooms/plan.fel" reads "1  plan".
			Assert.Equal("1  plan", oItem.Text);
			// With no handler subscribed, a click must pass without throwing.
			oItem.PerformClick();

			MRUMenuItem oClicked = null;
			MRUMenuItem.DOnClick delOnClick = i => oClicked = i;
			MRUMenuItem.sp_evOnClick += delOnClick;
			oItem.PerformClick();
			// The event is static, so unsubscribe at once or the handler outlives this test.
			MRUMenuItem.sp_evOnClick -= delOnClick;
			Assert.Equal("/rooms/plan.fel", oClicked.p_sFilePath);
		}

		[Fact]
		public void NumericUpDownEx_ReadsDotAndComma_EmptyTextMeansMixed()
		{
			CultureInfo oCulture = Thread.CurrentThread.CurrentCulture, oUICulture = Thread.CurrentThread.CurrentUICulture;
			// An English interface on German number formats
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
			try
			{
				NumericUpDownEx oNumber = new NumericUpDownEx();
				oNumber.DecimalPlaces = 1;
				using (Form oForm = ControlsUi.Host(oNumber))
				{
					// Under de-DE the comma is the decimal separator, yet a dot must parse to the
					// same 2.5.
					foreach (string sTyped in new[] { "2.5", "2,5" })
					{
						oNumber.p_fValue = 0;
						oNumber.p_sValue = sTyped;
						ControlsUi.Invoke(oNumber, "OnLeave", System.EventArgs.Empty);
						Assert.Equal(2.5f, oNumber.p_fValue);
					}
					// Empty text stands for a mixed value, so leaving must keep the last number
					// rather than read zero.
					oNumber.p_sValue = string.Empty;
					Assert.True(oNumber.p_bIsEmpty);
					ControlsUi.Invoke(oNumber, "OnLeave", System.EventArgs.Empty);
					Assert.Equal(2.5f, oNumber.p_fValue);
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = oCulture;
				Thread.CurrentThread.CurrentUICulture = oUICulture;
			}
		}

		[Fact]
		public void Eyedropper_InColorPickerEx_PicksScreenColour()
		{
			ColorPickerEx oPicker = new ColorPickerEx();
			Color colPicked = Color.Empty;
			oPicker.p_cbxColorPicker.p_evColorChanged += c => colPicked = c;
			Panel oSample = new Panel();
			oSample.BackColor = Color.FromArgb(200, 30, 60);
			oSample.Dock = DockStyle.Bottom;
			using (Form oForm = ControlsUi.Host(oPicker))
			{
				oForm.Controls.Add(oSample);
				oPicker.Dock = DockStyle.Top;
				// Paint the sample before the button reads the screen under the cursor.
				oForm.Refresh();
				Application.DoEvents();
				Button btnEyedropper = ControlsUi.Field<EyedropperButton>(oPicker, "m_btnEyedropper");

				ControlsUi.Mouse(btnEyedropper, "OnMouseDown", MouseButtons.Left, 1, 1);
				// The colour comes from the screen under the cursor, and the mouse coordinates
				// below lie outside the button.
				Cursor.Position = oSample.PointToScreen(new Point(oSample.Width / 2, oSample.Height / 2));
				ControlsUi.Mouse(btnEyedropper, "OnMouseMove", MouseButtons.Left, -50, 100);
				ControlsUi.Mouse(btnEyedropper, "OnMouseUp", MouseButtons.Left, -50, 100);
			}
			Assert.Equal(Color.FromArgb(200, 30, 60).ToArgb(), oPicker.p_colColor.ToArgb());
			Assert.Equal(oPicker.p_colColor, colPicked);
			Assert.True(oPicker.p_bColorChanged);
		}
	
		[Fact]
		public void LayerToolStrip_ClickSelects_EventsOnChangesOnly()
		{
			LayerToolStrip oStrip = new LayerToolStrip();
			oStrip.SetLayerType(LayerToolStrip.ELayerType.eObjects);
			string sEvents = "";
			oStrip.p_evLayerSelectionChanged += (t, b, d) => sEvents += "S" + t + b + ";";
			oStrip.p_evLayerVisibilityChanged += (t, b, d) => sEvents += "V" + t + b + ";";

			// The first 28 pixels do not select
			ControlsUi.Invoke(oStrip, "OnClick", new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0));
			// Both clicks are past the 28 pixels: the first selects, and the second leaves the
			// strip selected and raises nothing.
			ControlsUi.Invoke(oStrip, "OnClick", new MouseEventArgs(MouseButtons.Left, 1, 40, 5, 0));
			ControlsUi.Invoke(oStrip, "OnClick", new MouseEventArgs(MouseButtons.Left, 1, 40, 5, 0));
			Assert.True(oStrip.p_bSelected);
			Assert.Equal(Color.FromArgb(255, 220, 150), ((ToolStripProfessionalRenderer)oStrip.Renderer).ColorTable.ToolStripGradientBegin);
			// The layer is already visible, so this raises no event; only the change to hidden is
			// reported.
			oStrip.SetLayerVisibility(true);
			oStrip.SetLayerVisibility(false);
			oStrip.SetLayerSelection(false);
			Assert.Equal("SeObjectsTrue;VeObjectsFalse;SeObjectsFalse;", sEvents);
		}
	}
}
