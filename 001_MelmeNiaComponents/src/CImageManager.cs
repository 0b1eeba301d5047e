/*
 * Loads image files once per file name and keeps them in a process-wide static cache, together
 * with resized copies, texture brushes, average colours and solid brushes derived from each one.
 * Every public lookup goes through _LoadImageFromFile. It maps the stored name to a real path and
 * reads the file, or uses a placeholder bitmap when the file is missing or unreadable, and wraps
 * the result in a BitmapVariantCache. That per-image cache builds each variant from the stored
 * original on first request and returns the same object on later identical requests. The cache
 * owns every returned bitmap and brush, and ClearBitmapsCache disposes all of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using MelmeNia.Core;
using MelmeNia.Resources;

namespace MelmeNia.Components
{
    public class CImageManager
    {
        private static CImageManager ms_oInstance = null;
        /// <summary>
        /// Keyed by the file name exactly as callers pass it, so two spellings of the same path
        /// load and cache the image twice. The dictionary is static, so every CImageManager
        /// instance shares it.
        /// </summary>
        private static Dictionary<string, BitmapVariantCache> ms_diBitmaps = new Dictionary<string, BitmapVariantCache>(256);

        private static CAppSettings ms_oAppSettings = CAppSettings.GetInstance();



        /// <summary>
        /// Holds one loaded image and everything derived from it. Every variant is built lazily
        /// from the original and stored under a key, so repeated draws at the same size reuse one
        /// object instead of rescaling.
        /// </summary>
        private sealed class BitmapVariantCache
        {
            /// <summary>
            /// Used as the "no colour key" value in cache keys. The original bitmap is stored under
            /// this colour, so it is found by the same lookup path as a scaled copy.
            /// </summary>
            private static readonly Color ms_oTransparentColor = Color.Transparent;

            private Dictionary<string, Bitmap> m_diBitmaps = new Dictionary<string, Bitmap>(256);
            private Dictionary<string, TextureBrush> m_diTextureBrushes = new Dictionary<string, TextureBrush>(256);
            /// <summary>
            /// Average colour and solid brush caches, keyed by the requested alpha level.
            /// </summary>
            private Dictionary<int, Color> m_diBitmapColors = new Dictionary<int, Color>(256);
            private Dictionary<int, SolidBrush> m_diSolidBrushes = new Dictionary<int, SolidBrush>(256);
            private int m_nOriginalWidth;
            private int m_nOriginalHeight;
            private bool m_bAlpha;
            
            /// <summary>
            /// Identity matrix whose Matrix33 entry, the alpha scale, is overwritten before each
            /// semi-transparent brush is built. The one instance is shared by all images.
            /// </summary>
            private static ColorMatrix ms_oColorMatrix = new ColorMatrix(new float[][] {
                new float[] {1,0,0,0,0},
                new float[] {0,1,0,0,0},
                new float[] {0,0,1,0,0},
                new float[] {0,0,0,1,0},
                new float[] {0,0,0,0,1}
            });



            public BitmapVariantCache(Bitmap i_oBitmap, bool i_bAlpha)
            {
                m_nOriginalWidth = i_oBitmap.Width;
                m_nOriginalHeight = i_oBitmap.Height;
                m_bAlpha = i_bAlpha;

                // Key format is "width!height!argb". A 48x48 image gives "48!48!16777215", because
                // Color.Transparent.ToArgb() is 0x00FFFFFF. The constructor takes ownership of
                // i_oBitmap, which ReleaseBitmaps later disposes.
                string sKey = _FormatKey(m_nOriginalWidth, m_nOriginalHeight, ms_oTransparentColor);
                m_diBitmaps[sKey] = i_oBitmap;
            }
            
            public Bitmap GetScaledBitmap(int i_nWidth, int i_nHeight, Color i_oTransparentColor)
            {
                string sKey = _FormatKey(i_nWidth, i_nHeight, i_oTransparentColor);

                if (m_diBitmaps.ContainsKey(sKey) == true) {
                    return m_diBitmaps[sKey];
                }

                // Always scales from the original entry, never from an earlier scaled copy, so
                // repeated resizing does not pile up resampling loss. The key matches the
                // constructor's, so this recursive call returns from the cache on its first check.
                Bitmap oBitmap = GetScaledBitmap(m_nOriginalWidth, m_nOriginalHeight, ms_oTransparentColor);
                Bitmap oResultBitmap = new Bitmap(i_nWidth, i_nHeight);

                Graphics oGraphics = Graphics.FromImage(oResultBitmap);

                // With a colour key, nearest-neighbour keeps the key colour's pixels exact;
                // bicubic would blend them into edge colours that MakeTransparent below could not
                // match. Without a key, the smoother bicubic filter is used.
                if (i_oTransparentColor.ToArgb() != Color.Transparent.ToArgb()) {
                    oGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                }
                else {
                    oGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                }

                oGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                oGraphics.DrawImage(oBitmap, 0, 0, i_nWidth, i_nHeight);
                oGraphics.Dispose();

                // Pixels exactly equal to the key colour become fully transparent. The step is
                // skipped when no key was given.
                if (i_oTransparentColor.ToArgb() != ms_oTransparentColor.ToArgb()) {
                    oResultBitmap.MakeTransparent(i_oTransparentColor);
                }

                m_diBitmaps[sKey] = oResultBitmap;

                return oResultBitmap;
            }

            public Bitmap GetOriginalBitmap()
            {
                string sKey = _FormatKey(m_nOriginalWidth, m_nOriginalHeight, ms_oTransparentColor);

                if (m_diBitmaps.ContainsKey(sKey) == true) {
                    return m_diBitmaps[sKey];
                }

                // Reached only if the original entry is no longer in the dictionary. The call then
                // rebuilds it from the original entry itself.
                return GetScaledBitmap(m_nOriginalWidth, m_nOriginalHeight, ms_oTransparentColor);
            }

            public TextureBrush GetTextureBrush2(int i_nWidth, int i_nHeight, Color i_oTransparentColor, int i_nAlpha)
            {
                // The alpha level is part of the key, so the same size and colour key at two
                // opacities gives two brushes.
                string sKey = _FormatKey(i_nWidth, i_nHeight, i_oTransparentColor, i_nAlpha);

                if (m_diTextureBrushes.ContainsKey(sKey) == true) {
                    return m_diTextureBrushes[sKey];
                }

                Bitmap oBitmap = GetScaledBitmap(i_nWidth, i_nHeight, i_oTransparentColor);

                TextureBrush oTextureBrush;

                // At 255 the plain brush is already fully opaque. Any other value scales each
                // pixel's alpha by i_nAlpha/255; for example 128 gives about 0.502, and values of
                // 0 or below give 0, fully invisible.
                if (i_nAlpha == 255) {
                    oTextureBrush = new TextureBrush(oBitmap);
                }
                else {
                    ImageAttributes oImageAttributes = new ImageAttributes();
                    ms_oColorMatrix.Matrix33 = i_nAlpha > 0 ? (float)i_nAlpha / (float)255 : 0;
                    oImageAttributes.SetColorMatrix(ms_oColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                    oTextureBrush = new TextureBrush(oBitmap, new Rectangle(0, 0, oBitmap.Width, oBitmap.Height), oImageAttributes);
                }

                // Clamp stops the brush from repeating the image when a filled area is larger than
                // the bitmap.
                oTextureBrush.WrapMode = WrapMode.Clamp;

                m_diTextureBrushes[sKey] = oTextureBrush;

                return oTextureBrush;
            }

            public Color GetAverageColor(int i_nTransparencyLevel)
            {
                if (m_diBitmapColors.ContainsKey(i_nTransparencyLevel) == true) {
                    return m_diBitmapColors[i_nTransparencyLevel];
                }

                Bitmap oBitmap = GetOriginalBitmap();

                // Samples five pixels instead of scanning the image: the four quarter points and
                // the centre. For 48x48 these are (12,12), (36,12), (12,36), (36,36) and (24,24).
                // The pixel alpha is ignored.
                Color oColor1 = oBitmap.GetPixel(m_nOriginalWidth / 4, m_nOriginalHeight / 4);
                Color oColor2 = oBitmap.GetPixel(m_nOriginalWidth * 3 / 4, m_nOriginalHeight / 4);
                Color oColor3 = oBitmap.GetPixel(m_nOriginalWidth / 4, m_nOriginalHeight * 3 / 4);
                Color oColor4 = oBitmap.GetPixel(m_nOriginalWidth * 3 / 4, m_nOriginalHeight * 3 / 4);
                Color oColor5 = oBitmap.GetPixel(m_nOriginalWidth / 2, m_nOriginalHeight / 2);

                // Integer division truncates. For example, red values 10, 10, 10, 10 and 11 sum to
                // 51 and give 10.
                int nRed = (oColor1.R + oColor2.R + oColor3.R + oColor4.R + oColor5.R) / 5;
                int nGreen = (oColor1.G + oColor2.G + oColor3.G + oColor4.G + oColor5.G) / 5;
                int nBlue = (oColor1.B + oColor2.B + oColor3.B + oColor4.B + oColor5.B) / 5;
                // The alpha comes from the caller, not the image, so i_nTransparencyLevel must lie
                // in 0..255 or Color.FromArgb throws. Each level is cached separately.
                Color oColor = Color.FromArgb(i_nTransparencyLevel, nRed, nGreen, nBlue);

                m_diBitmapColors[i_nTransparencyLevel] = oColor;

                return oColor;
            }

            public SolidBrush GetSolidBrush(int i_nTransparencyLevel)
            {
                if (m_diSolidBrushes.ContainsKey(i_nTransparencyLevel) == true) {
                    return m_diSolidBrushes[i_nTransparencyLevel];
                }

                // Built from the cached average colour for the same level, so the brush and
                // GetAverageColor agree.
                SolidBrush oSolidBrush = new SolidBrush(GetAverageColor(i_nTransparencyLevel));
                m_diSolidBrushes[i_nTransparencyLevel] = oSolidBrush;

                return oSolidBrush;
            }

            /// <summary>
            /// Disposes every bitmap, including the original handed to the constructor, and every
            /// brush. Any object returned earlier by this cache is unusable afterwards.
            /// </summary>
            public void ReleaseBitmaps()
            {
                foreach (Bitmap oBitmap in m_diBitmaps.Values) {
                    oBitmap.Dispose();
                }
                m_diBitmaps.Clear();

                foreach (TextureBrush oTextureBrush in m_diTextureBrushes.Values) {
                    oTextureBrush.Dispose();
                }
                m_diTextureBrushes.Clear();

                m_diBitmapColors.Clear();

                foreach (SolidBrush oSolidBrush in m_diSolidBrushes.Values) {
                    oSolidBrush.Dispose();
                }
                m_diSolidBrushes.Clear();
            }

            public bool HasAlphaChannel()
            {
                return m_bAlpha;
            }



            private string _FormatKey(int i_nWidth, int i_nHeight, Color i_oTransparentColor)
            {
                return string.Format("{0}!{1}!{2}", i_nWidth, i_nHeight, i_oTransparentColor.ToArgb());
            }

            private string _FormatKey(int i_nWidth, int i_nHeight, Color i_oTransparentColor, int i_nAlpha)
            {
                return string.Format("{0}!{1}!{2}!{3}", i_nWidth, i_nHeight, i_oTransparentColor.ToArgb(), i_nAlpha);
            }
        }



        /// <summary>
        /// Creates the instance on first call and returns the same one afterwards. All state lives
        /// in static fields, so the instance only gives access to them.
        /// </summary>
        public static CImageManager GetInstance()
        {
            if (ms_oInstance == null) {
                ms_oInstance = new CImageManager();
            }

            return ms_oInstance;
        }

        /// <summary>
        /// Disposes every cached bitmap and brush before dropping the entries. Images are then read
        /// from disk again on their next request.
        /// </summary>
        public static void ClearBitmapsCache()
        {
            foreach (BitmapVariantCache oCBitmap in ms_diBitmaps.Values) {
                oCBitmap.ReleaseBitmaps();
            }

            ms_diBitmaps.Clear();
        }



        public Bitmap GetBitmap(string i_sBitmapFileName, int i_nWidth, int i_nHeight, Color i_colTransparentColor)
        {
            return _LoadImageFromFile(i_sBitmapFileName, i_nWidth, i_nHeight, i_colTransparentColor);
        }

        public Bitmap GetOriginalSizeBitmap(string i_sBitmapFileName)
        {
            return _LoadImageFromFile(i_sBitmapFileName);
        }

        public TextureBrush GetTextureBrush(string i_sBitmapFileName, int i_nWidth, int i_nHeight, Color i_colTransparentColor, int i_nTransparencyLevel)
        {
            if (ms_diBitmaps.ContainsKey(i_sBitmapFileName) == false) {
                // Loading through the sized overload also builds and caches the scaled bitmap that
                // the brush needs just below.
                _LoadImageFromFile(i_sBitmapFileName, i_nWidth, i_nHeight, i_colTransparentColor);
            }

            return ms_diBitmaps[i_sBitmapFileName].GetTextureBrush2(i_nWidth, i_nHeight, i_colTransparentColor, i_nTransparencyLevel);
        }

        public Color GetBitmapColor(string i_sBitmapFileName, int i_nTransparencyLevel)
        {
            if (ms_diBitmaps.ContainsKey(i_sBitmapFileName) == false) {
                // Loading is needed only to create the entry. The average colour is computed from
                // the original below.
                _LoadImageFromFile(i_sBitmapFileName);
            }

            return ms_diBitmaps[i_sBitmapFileName].GetAverageColor(i_nTransparencyLevel);
        }

        public SolidBrush GetBitmapSolidBrush(string i_sBitmapFileName, int i_nTransparencyLevel)
        {
            if (ms_diBitmaps.ContainsKey(i_sBitmapFileName) == false) {
                _LoadImageFromFile(i_sBitmapFileName);
            }

            return ms_diBitmaps[i_sBitmapFileName].GetSolidBrush(i_nTransparencyLevel);
        }

        public bool GetBitmapAlphaFlag(string i_sBitmapFileName)
        {
            if (ms_diBitmaps.ContainsKey(i_sBitmapFileName) == false) {
                _LoadImageFromFile(i_sBitmapFileName);
            }

            return ms_diBitmaps[i_sBitmapFileName].HasAlphaChannel();
        }



        private Bitmap _LoadImageFromFile(string i_sBitmapFileName, int i_nWidth, int i_nHeight, Color i_colTransparentColor)
        {
            if (ms_diBitmaps.ContainsKey(i_sBitmapFileName) == false) {
                Bitmap oBitmap = null;
                bool bContainsAlpha = false;

                try {
                    // Replaces the relative library folder markers with the configured tile and
                    // object folders. It then turns backslashes into the platform separator, so
                    // names stored with Windows separators resolve on other systems.
                    string sPath = i_sBitmapFileName.Replace(CAppSettings.def_sRelativeFolder_LibraryTiles, ms_oAppSettings.p_sFolder_LibraryTiles);
                    sPath = sPath.Replace(CAppSettings.def_sRelativeFolder_LibraryObjects, ms_oAppSettings.p_sFolder_LibraryObjects).Replace('\\', Path.DirectorySeparatorChar);

                    if(File.Exists(sPath) == true) {
                        // Image.FromFile keeps the file open until disposed. Copying into a new
                        // Bitmap inside using lets the file close while the cache keeps an
                        // independent in-memory copy.
                        using (Image oImage = Image.FromFile(sPath)) {
                            bContainsAlpha = CoreUtils.CheckImageAlphaFlag(oImage);

                            oBitmap = new Bitmap(oImage);
                        }
                    }
                }
                catch(Exception ex) {
                    // Read errors are only logged. The method goes on to the placeholder below
                    // instead of throwing to the caller.
                    LogEx.Log(ex.ToString());
                }

                // A missing file or a failed read both give the placeholder icon. Its alpha flag
                // stays false.
                if(oBitmap == null) {
                    oBitmap = ResourceManagerEx.GetBitmap("iconNoIcon48x48");
                }

                // Failures are cached too, so a missing file is not looked up again until
                // ClearBitmapsCache runs.
                ms_diBitmaps[i_sBitmapFileName] = new BitmapVariantCache(oBitmap, bContainsAlpha);
            }

            // Runs on both a fresh load and a cache hit. It returns the variant for the requested
            // size and colour key.
            return ms_diBitmaps[i_sBitmapFileName].GetScaledBitmap(i_nWidth, i_nHeight, i_colTransparentColor);
        }

        private Bitmap _LoadImageFromFile(string i_sBitmapFileName)
        {
            if (ms_diBitmaps.ContainsKey(i_sBitmapFileName) == false)
            {
                Bitmap oBitmap = null;
                bool bContainsAlpha = false;

                try
                {
                    string sPath = i_sBitmapFileName.Replace(CAppSettings.def_sRelativeFolder_LibraryTiles, ms_oAppSettings.p_sFolder_LibraryTiles);
                    sPath = sPath.Replace(CAppSettings.def_sRelativeFolder_LibraryObjects, ms_oAppSettings.p_sFolder_LibraryObjects).Replace('\\', Path.DirectorySeparatorChar);

                    if(File.Exists(sPath) == true) {
                        using (Image oImage = Image.FromFile(sPath)) {
                            bContainsAlpha = CoreUtils.CheckImageAlphaFlag(oImage);

                            oBitmap = new Bitmap(oImage);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogEx.Log(ex.ToString());
                }

                if (oBitmap == null)
                {
                    oBitmap = ResourceManagerEx.GetBitmap("iconNoIcon48x48");
                }

                ms_diBitmaps[i_sBitmapFileName] = new BitmapVariantCache(oBitmap, bContainsAlpha);

                // On a fresh load the returned bitmap is the same object the cache now holds as
                // its original.
                return oBitmap;
            }

            return ms_diBitmaps[i_sBitmapFileName].GetOriginalBitmap();
        }
    }
}
