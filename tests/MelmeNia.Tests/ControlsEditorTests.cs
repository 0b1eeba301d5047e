using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using MelmeNia.Controls;
using Xunit;

namespace MelmeNia.Tests
{
	public class ControlsEditorTests
	{
		[Fact]
		public void OutlineView_DragShowsCrossingAtOnce_InsertsAndRemovesVertices()
		{
			string sImage = Path.Combine(ControlsUi.NewFolder("melmenia-outline-"), "item.png");
			using (Bitmap bmp = new Bitmap(100, 100))
				bmp.Save(sImage, ImageFormat.Png);
			// 130 px leaves the 15 px margins around the 100 px image: window = image + 15.
			OutlineView oOutline = new OutlineView();
			oOutline.Size = new Size(130, 130);
			oOutline.SetOutlineParams(new SizeF(1000, 1000), sImage,
				new[] { new PointF(10, 10), new PointF(90, 10), new PointF(90, 90), new PointF(10, 90) }, false, Color.Empty, 255, false);
			Assert.False(oOutline.p_bEdgesCrossing);

			// One drag of (90,90) above the top edge makes two edges cross, shown at once.
			ControlsUi.Mouse(oOutline, "OnMouseDown", MouseButtons.Left, 105, 105);
			ControlsUi.Mouse(oOutline, "OnMouseMove", MouseButtons.Left, 65, 20);
			Assert.True(oOutline.p_bEdgesCrossing);
			ControlsUi.Mouse(oOutline, "OnMouseUp", MouseButtons.Left, 65, 20);
			Assert.Equal(new PointF(50, 5), oOutline.GetVertices()[2]);

			// A click on the left edge inserts a vertex there; a right click on it removes it.
			ControlsUi.Mouse(oOutline, "OnMouseMove", MouseButtons.None, 25, 65);
			ControlsUi.Mouse(oOutline, "OnMouseDown", MouseButtons.Left, 25, 65);
			ControlsUi.Mouse(oOutline, "OnMouseUp", MouseButtons.Left, 25, 65);
			Assert.Equal(new PointF(10, 50), oOutline.GetVertices()[4]);
			ControlsUi.Mouse(oOutline, "OnMouseDown", MouseButtons.Right, 25, 65);
			Assert.Equal(4, oOutline.GetVertices().Length);
		}
	}
}
