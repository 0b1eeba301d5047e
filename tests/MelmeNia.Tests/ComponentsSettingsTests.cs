/*
 * Tests settings persistence and two helpers. CAppSettings and CGUISettings values set on the
 * singleton are read back by a fresh instance, which must load them from the config file. Random
 * values keep a file left over from an earlier run from passing by chance. CMRUManager is checked
 * for order, capacity and change events. Triangulator is checked on an L-shaped concave polygon in
 * both windings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MelmeNia.Components;
using Xunit;

namespace MelmeNia.Tests
{
	public class ComponentsSettingsTests
	{
		// A second instance has an empty cache, so what it reads comes from the config file.
		private static T FromFile<T>() { return (T)Activator.CreateInstance(typeof(T), true); }

		[Fact]
		public void AppSettings_WrittenToConfigFile_AreReadBack()
		{
			// Random value from 3 to 999; the other fields derive from it so each one is distinct.
			int nQuality = new Random().Next(3, 1000);
			CAppSettings oSettings = CAppSettings.GetInstance();
			oSettings.p_nTexturesQuality = nQuality;
			oSettings.p_nSaveImageMode = nQuality + 1;
			oSettings.p_nMultisamplingFactor = nQuality + 2;
			oSettings.p_nMRUItems = nQuality + 3;
			oSettings.p_bShowWelcomeScreen = nQuality % 2 == 0;
			oSettings.p_colBackground = Color.FromArgb(1, 2, nQuality % 256);
			oSettings.p_sFolder_LibraryTiles = "/tmp/tiles" + nQuality;

			CAppSettings oReread = FromFile<CAppSettings>();
			Assert.Equal(nQuality, oReread.p_nTexturesQuality);
			Assert.Equal(nQuality + 1, oReread.p_nSaveImageMode);
			Assert.Equal(nQuality + 2, oReread.p_nMultisamplingFactor);
			Assert.Equal(nQuality + 3, oReread.p_nMRUItems);
			Assert.Equal(nQuality % 2 == 0, oReread.p_bShowWelcomeScreen);
			Assert.Equal(Color.FromArgb(1, 2, nQuality % 256).ToArgb(), oReread.p_colBackground.ToArgb());
			// Folder paths come back with a trailing backslash, even when the stored path uses
			// forward slashes.
			Assert.Equal("/tmp/tiles" + nQuality + "\\", oReread.p_sFolder_LibraryTiles);
		}

		[Fact]
		public void GUISettings_KeepGeometryPerForm()
		{
			int n = new Random().Next(10, 1000);
			CGUISettings oSettings = CGUISettings.GetInstance();
			oSettings.SetWindowState("TestFormA", FormWindowState.Maximized);
			oSettings.SetWindowSize("TestFormA", new Size(n, n + 1));
			oSettings.SetWindowLocation("TestFormA", new Point(n + 2, n + 3));

			CGUISettings oReread = FromFile<CGUISettings>();
			Assert.Equal(FormWindowState.Maximized, oReread.GetWindowState("TestFormA", FormWindowState.Normal));
			Assert.Equal(new Size(n, n + 1), oReread.GetWindowSize("TestFormA", new Size(1, 1)));
			Assert.Equal(new Point(n + 2, n + 3), oReread.GetWindowLocation("TestFormA", Point.Empty));
			// A form that never stored anything gets the defaults it asks for.
			Assert.Equal(FormWindowState.Minimized, oReread.GetWindowState("TestFormNeverShown", FormWindowState.Minimized));
			Assert.Equal(new Size(7, 8), oReread.GetWindowSize("TestFormNeverShown", new Size(7, 8)));
		}

		[Fact]
		public void MRUManager_KeepsRecentFilesFirst_WithOrWithoutListener()
		{
			// Capacity 3. Tracing the assertion: the items kept are a, b, c; activating c moves it
			// to the front (c, a, b); removing a leaves c, b.
			CMRUManager oMRU = new CMRUManager(3);
			oMRU.SetItems(new System.Collections.Generic.List<string> { "a", "b", "c", "d" });
			oMRU.ActivateItem("c");
			oMRU.RemoveItem("a");
			Assert.Equal(new[] { "c", "b" }, oMRU.GetItems());

			int nChanges = 0;
			// Activating e gives e, c, b; activating f gives f, e, c with b dropped. Activating f
			// again while it is first, and removing an absent item, raise no event, so the count
			// is 2.
			oMRU.p_evItemsChanged += delegate { nChanges++; };
			oMRU.ActivateItem("e");
			oMRU.ActivateItem("f");
			oMRU.ActivateItem("f");
			oMRU.RemoveItem("missing");
			Assert.Equal(new[] { "f", "e", "c" }, oMRU.GetItems());
			Assert.Equal(2, nChanges);
			// The list handed out, handed back
			oMRU.SetItems(oMRU.GetItems());
			Assert.Equal(new[] { "f", "e", "c" }, oMRU.GetItems());
		}

		[Fact]
		public void Triangulator_SplitsConcavePolygonIntoCoveringTriangles()
		{
			var liL = new System.Collections.Generic.List<Triangulator.CVertex2D>();
			// An L shape: a 2x2 square minus a 1x1 corner, so its area is 3. Six vertices give
			// four triangles, or 12 vertices in the output.
			foreach (PointF pt in new[] { new PointF(0, 0), new PointF(2, 0), new PointF(2, 1), new PointF(1, 1), new PointF(1, 2), new PointF(0, 2) })
				liL.Add(new Triangulator.CVertex2D(pt.X, pt.Y));

			var liClockwise = new System.Collections.Generic.List<Triangulator.CVertex2D>(liL);
			liClockwise.Reverse();
			// Counter-clockwise and clockwise alike
			foreach (var liPolygon in new[] { liL, liClockwise })
			{
				Assert.True(Triangulator.Process(liPolygon, 0.001f, out var liTriangles));
				Assert.Equal(12, liTriangles.Count);
				float fArea = 0;
				for (int i = 0; i < liTriangles.Count; i += 3)
				{
					var a = liTriangles[i]; var b = liTriangles[i + 1]; var c = liTriangles[i + 2];
					// Half the cross product is the signed area. It is positive only for
					// counter-clockwise triangles, so output winding is counter-clockwise whatever
					// the input winding.
					float fTriangle = ((b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y)) / 2;
					Assert.True(fTriangle > 0);
					fArea += fTriangle;
				}
				// Equal to four decimal places: the triangles cover the polygon without overlap.
				Assert.Equal(3f, fArea, 4);
			}

			// Two points cannot form a polygon. Process returns false and the output list is
			// empty, not null.
			Assert.False(Triangulator.Process(liL.GetRange(0, 2), 0.001f, out var liNone));
			Assert.Empty(liNone);
		}
	}
}
