using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using MelmeNia.Controls;
using MelmeNia.Data;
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
	
		private static PointF View(RoomView i_oRoom, float x, float y)
		{
			return (PointF)ControlsUi.Invoke(i_oRoom, "DocPosToScreenPos", new PointF(x, y));
		}

		[Fact]
		public void RoomView_EditsFloorWithSnapping_ChecksCrossingAndShortEdges_PicksEdgeInBrowseMode()
		{
			List<IRoomVertex> liFloor = new List<IRoomVertex>();
			foreach (PointF ptDoc in new[] { new PointF(50, 50), new PointF(350, 50), new PointF(350, 350), new PointF(50, 350), new PointF(50, 349.5f) })
				liFloor.Add(new CFloorVertex(ptDoc, 0, 250));
			RoomView oRoom = new RoomView();
			oRoom.Size = new Size(300, 300);
			oRoom.p_eMode = RoomView.EMode.eEdit;
			oRoom.SetPlaneParams(new SizeF(400, 400), liFloor);
			Assert.True(oRoom.p_bEdgesTooShort);
			PointF pt = View(oRoom, 50, 349.5f);
			ControlsUi.Mouse(oRoom, "OnMouseDown", MouseButtons.Right, pt.X, pt.Y);
			Assert.False(oRoom.p_bEdgesTooShort);
			Assert.Equal(4, oRoom.p_liVertices.Count);

			// A drag that ends a pixel off the neighbour's X snaps to it; one above the top edge crosses it
			IRoomVertex oCorner = oRoom.p_liVertices[2];
			PointF ptFrom = View(oRoom, 350, 350), ptTo = View(oRoom, 350, 250);
			ControlsUi.Mouse(oRoom, "OnMouseDown", MouseButtons.Left, ptFrom.X, ptFrom.Y);
			ControlsUi.Mouse(oRoom, "OnMouseMove", MouseButtons.Left, ptTo.X + 1, ptTo.Y);
			Assert.Equal(350f, oCorner.p_ptVertexDocPos.X);
			Assert.False(oRoom.p_bEdgesCrossing);
			ptTo = View(oRoom, 200, 20);
			ControlsUi.Mouse(oRoom, "OnMouseMove", MouseButtons.Left, ptTo.X, ptTo.Y);
			ControlsUi.Mouse(oRoom, "OnMouseUp", MouseButtons.Left, ptTo.X, ptTo.Y);
			Assert.True(oRoom.p_bEdgesCrossing);

			// Browse mode: hovering an edge and clicking picks the vertex it starts at
			IRoomVertex oPicked = null;
			oRoom.p_evSelectionChanged += v => oPicked = v;
			oRoom.p_eMode = RoomView.EMode.eBrowse;
			pt = View(oRoom, 50, 200);
			ControlsUi.Mouse(oRoom, "OnMouseMove", MouseButtons.None, pt.X, pt.Y);
			ControlsUi.Mouse(oRoom, "OnMouseDown", MouseButtons.Left, pt.X, pt.Y);
			Assert.Same(oRoom.p_liVertices[3], oPicked);
		}
	}
}
