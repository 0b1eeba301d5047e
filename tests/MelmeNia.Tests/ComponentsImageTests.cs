/*
 * Checks CImageManager against a 4x4 PNG written to the temp folder. The same path, size and
 * colour return the same cached bitmap or brush. A transparent key colour gives a separate
 * variant, and the average colour comes from sampled pixels. ClearBitmapsCache makes later calls
 * build new bitmaps, and missing files fall back to an icon image.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MelmeNia.Components;
using Xunit;

namespace MelmeNia.Tests
{
	public class ComponentsImageTests
	{
		[Fact]
		public void ImageManager_CachesScaledBitmapsBrushesAndAverageColour()
		{
			// 4x4 image: (10,20,30) everywhere but the pixel (1,1), one of the five sampled points.
			string sPath = Path.Combine(Path.GetTempPath(), "melmenia-tile-" + Path.GetRandomFileName() + ".png");
			using (Bitmap oTile = new Bitmap(4, 4))
			{
				using (Graphics g = Graphics.FromImage(oTile)) g.Clear(Color.FromArgb(10, 20, 30));
				oTile.SetPixel(1, 1, Color.FromArgb(60, 70, 80));
				oTile.Save(sPath, ImageFormat.Png);
			}
			CImageManager oManager = CImageManager.GetInstance();

			Bitmap oScaled = oManager.GetBitmap(sPath, 8, 6, Color.Transparent);
			Assert.Equal(new Size(8, 6), oScaled.Size);
			Assert.Same(oScaled, oManager.GetBitmap(sPath, 8, 6, Color.Transparent));
			Assert.Equal(new Size(4, 4), oManager.GetOriginalSizeBitmap(sPath).Size);
			// A transparent colour gives its own variant with that colour made transparent.
			Bitmap oKeyed = oManager.GetBitmap(sPath, 4, 4, Color.FromArgb(10, 20, 30));
			// Pixel (3,3) has the key colour, so it becomes fully transparent; (1,1) differs from
			// the key and stays opaque.
			Assert.Equal(0, oKeyed.GetPixel(3, 3).A);
			Assert.Equal(255, oKeyed.GetPixel(1, 1).A);

			TextureBrush oBrush = oManager.GetTextureBrush(sPath, 8, 6, Color.Transparent, 128);
			Assert.Equal(new Size(8, 6), oBrush.Image.Size);
			Assert.Same(oBrush, oManager.GetTextureBrush(sPath, 8, 6, Color.Transparent, 128));

			// Worked average over five samples, four of them (10,20,30) and one (60,70,80): R =
			// (40+60)/5 = 20, G = (80+70)/5 = 30, B = (120+80)/5 = 40. The alpha is the argument.
			Assert.Equal(Color.FromArgb(200, 20, 30, 40), oManager.GetBitmapColor(sPath, 200));
			Assert.Equal(Color.FromArgb(99, 20, 30, 40), oManager.GetBitmapSolidBrush(sPath, 99).Color);

			CImageManager.ClearBitmapsCache();
			Assert.NotSame(oScaled, oManager.GetBitmap(sPath, 8, 6, Color.Transparent));
		}

		[Fact]
		public void ImageManager_MissingFile_FallsBackToNoIconImage()
		{
			Bitmap oIcon = CImageManager.GetInstance().GetOriginalSizeBitmap(Path.Combine(Path.GetTempPath(), "melmenia-missing.png"));
			Assert.Equal(MelmeNia.Resources.ResourceManagerEx.GetBitmap("iconNoIcon48x48").Size, oIcon.Size);
			// Even a missing file yields a bitmap of the requested size.
			Assert.Equal(new Size(16, 16), CImageManager.GetInstance().GetBitmap(Path.Combine(Path.GetTempPath(), "melmenia-missing2.png"), 16, 16, Color.Transparent).Size);
		}
	}
}
