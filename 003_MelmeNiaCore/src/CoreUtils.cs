/*
 * Static helpers that parse and format colours and floats, test strings, e-mail addresses and file
 * names, locate and copy folders, resize images with GDI+, and set the thread culture or start a
 * process. Floats are parsed and formatted through a fixed en-US number format, so stored text
 * reads back the same whatever culture SetThreadLanguage has put on the thread.
 * ScaleBitmapWithAspect works out a size and hands it to ScaleBitmap, and
 * ScaleBitmapToCenteredSquare asks CheckImageAlphaFlag whether to skip its shadow. Failures in
 * colour parsing, culture setting and link opening are written through LogEx.Log instead of being
 * thrown.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;


namespace MelmeNia.Core
{
    /////////////////////////////////////////////////////////////////////////////////////////////////
    //  P U B L I C   C L A S S E S ////////////////////////////////////////////////////////////////
    //  CoreUtils /////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////////////////
    public class CoreUtils
    {
        /////////////////////////////////////////////////////////////////////////////////////////////////
        //  P U B L I C   D E L E G A T E S ////////////////////////////////////////////////////////////

        public delegate bool DCopyFolderCancellation();

        /////////////////////////////////////////////////////////////////////////////////////////////////
        //  P U B L I C   M E T H O D S ////////////////////////////////////////////////////////////////

        /////////////////////////////////////////////////////////////////////////////////////////////////
        // Functions - Miscellaneous
        public static Color StringToColor(string i_sColorRGB)
        {
            // Expects exactly three comma-separated parts, such as "255,128,0". Any other count
            // falls back to the default colour. A null string throws here, outside the try.
            string[] arrSubStrings = i_sColorRGB.Split(',');
            if (arrSubStrings.Length != 3)
            {
                return s_colDefaultColor;
            }

            try
            {
                // int.Parse accepts leading and trailing whitespace, so "10, 20, 30" still parses.
                int nRed = int.Parse(arrSubStrings[0]);
                int nGreen = int.Parse(arrSubStrings[1]);
                int nBlue = int.Parse(arrSubStrings[2]);
                // FromArgb throws for a component outside 0 to 255, such as "300,0,0". That
                // exception is logged below and the default colour is returned.
                return Color.FromArgb(nRed, nGreen, nBlue);
            }
            catch (Exception e)
            {
                LogEx.Log(e.ToString());
            }

            return s_colDefaultColor;
        }

        public static string ColorToString(Color i_colColor)
        {
            // Writes the same "R,G,B" form that StringToColor reads. Alpha is dropped, so a round
            // trip always gives an opaque colour.
            return string.Format("{0},{1},{2}", i_colColor.R, i_colColor.G, i_colColor.B);
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////
        // Functions - String handling
        public static bool IsEmptyString(string i_sString)
        {
            if (i_sString == null)
            {
                return true;
            }

            // Only null and the zero-length string count as empty here. Whitespace-only strings do
            // not; IsEmptyStringTrim covers that case.
            if (i_sString == string.Empty)
            {
                return true;
            }

            return false;
        }

        public static bool IsEmptyStringTrim(string i_sString)
        {
            if (i_sString == null)
            {
                return true;
            }

            if (i_sString.Trim() == string.Empty)
            {
                return true;
            }

            return false;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////
        // Functions - Float handling
        public static float StringToFloat(string i_sFloatValue)
        {
            // Throws FormatException on text that is not a number. A comma decimal such as "1,5"
            // is not read as one and a half, because the en-US format is used.
            return float.Parse(i_sFloatValue, s_oNumberFormatInfo);
        }

        public static string FloatToString(float i_fFloatValue)
        {
            // The en-US format always writes a dot as the decimal separator.
            return i_fFloatValue.ToString(s_oNumberFormatInfo);
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////
        // Functions - String cloning
        public static string CloneString(string i_sStringToClone)
        {
            if (i_sStringToClone != null)
            {
                // string.Copy returns a new string instance with the same characters. A null input
                // stays null rather than throwing.
                return string.Copy(i_sStringToClone);
            }

            return null;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////
        // Functions - File system
        public static string EnsureTrailingBackslash(string i_sFolderPath)
        {
            // A null path throws here. For example "C:\data" becomes "C:\data\", while a path
            // already ending in a backslash is returned unchanged.
            if (i_sFolderPath.EndsWith("\\"))
            {
                return i_sFolderPath;
            }

            return i_sFolderPath + '\\';
        }

        public static string GetApplicationFolder()
        {
            string sRet;
            try
            {
                // GetEntryAssembly can return null when there is no managed entry point. The
                // resulting exception lands in the catch, which returns an empty string.
                Assembly oAssembly = Assembly.GetEntryAssembly();
                string sEntryAssemblyFile = oAssembly.Location;
                sRet = Path.GetDirectoryName(sEntryAssemblyFile);
            }
            catch (Exception)
            {
                sRet = string.Empty;
            }

            return sRet;
        }

        public static string GetApplicationDataFolder()
        {
            string sAppFolder;
            try
            {
                // Preare the path and create the directory.
                string sLocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // Combines the machine-wide application data folder with the product name, so
                // every user of the machine shares this folder.
                string sAppData = Path.Combine(sLocalAppData, Defs.ProductDefs.def_sProductName);

                // Make sure the application data directory exists.
                if (Directory.Exists(sAppData) == false)
                {
                    Directory.CreateDirectory(sAppData);
                }

                sAppFolder = sAppData;
            }
            catch (Exception)
            {
                // Any failure, such as missing rights to create the directory, yields an empty
                // string instead of an exception. Path.Combine with an empty first part then
                // leaves callers with a relative path.
                sAppFolder = string.Empty;
            }

            return sAppFolder;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////
        // Functions - Line handling
        public static string TrimDoubleSpaces(string i_sLine)
        {
            string sNewLine = i_sLine;
            bool bTrimmed = true;
            // One Replace pass only halves runs of spaces. The loop repeats until the length stops
            // changing, for example four spaces become two and then one, then a third pass finds
            // nothing to change. Tabs are not touched.
            while (bTrimmed == true)
            {
                string sTempLine = sNewLine.Replace("  ", " ");
                if (sTempLine.Length == sNewLine.Length)
                {
                    bTrimmed = false;
                }
                else
                {
                    sNewLine = sTempLine;
                }
            }

            return sNewLine;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////
        //  Functions - Image handling
        public static Bitmap ScaleBitmap(Image i_imgSource, int i_nTargetSizeX, int i_nTargetSizeY, bool i_bSmoothingEnabled)
        {
            // Create a new mapping.
            Bitmap bmpMap = new Bitmap(i_nTargetSizeX, i_nTargetSizeY);
            // The caller owns the returned bitmap. Only this Graphics is disposed, and the source
            // image is left alone.
            Graphics gphMap = Graphics.FromImage(bmpMap);
            if (i_bSmoothingEnabled == true)
            {
                gphMap.InterpolationMode = InterpolationMode.HighQualityBicubic;
            }
            else
            {
                gphMap.InterpolationMode = InterpolationMode.NearestNeighbor;
            }

            // HighQuality pixel offset samples at pixel centres, which keeps edges from shifting
            // by half a pixel when scaling.
            gphMap.PixelOffsetMode = PixelOffsetMode.HighQuality;
            gphMap.DrawImage(i_imgSource, 0, 0, i_nTargetSizeX, i_nTargetSizeY);

            // Dispose
            gphMap.Dispose();

            return bmpMap;
        }

        public static Bitmap ScaleBitmapWithAspect(Image i_imgSource, int i_nTargetSize, bool i_bPowSize, bool i_bSmoothingEnabled)
        {
            // The longer side decides the scale, so the result fits inside a square of the target
            // size. A zero-sized source is given scale 1 to avoid dividing by zero.
            float fScale = Math.Max(i_imgSource.Width, i_imgSource.Height);
            if (fScale == 0.0f)
            {
                fScale = 1.0f;
            }

            fScale = (float)i_nTargetSize / fScale;
            // A target size of 0 gives a scale of 0, which is replaced by 1, so the image keeps
            // its source size.
            if (fScale == 0.0f)
            {
                fScale = 1.0f;
            }

            // For example, a 640x480 source with target 256 gives a scale of 0.4 and a size of
            // 256x192.
            int nSizeX = (int)Math.Round(i_imgSource.Width * fScale, 0);
            int nSizeY = (int)Math.Round(i_imgSource.Height * fScale, 0);
            if (i_bPowSize == true)
            {
                // Adjust to pow2 values.
                int nSizeXPow2 = 1;
                // Rounds each side up to the next power of two by doubling from 1. For 256x192
                // this gives 256x256, and any side of 1 or less stays at 1.
                while (nSizeXPow2 < nSizeX)
                {
                    nSizeXPow2 <<= 1;
                }

                nSizeX = nSizeXPow2;

                int nSizeYPow2 = 1;
                while (nSizeYPow2 < nSizeY)
                {
                    nSizeYPow2 <<= 1;
                }

                nSizeY = nSizeYPow2;
            }

            return ScaleBitmap(i_imgSource, nSizeX, nSizeY, i_bSmoothingEnabled);
        }

        public static Bitmap ScaleBitmapToCenteredSquare(Image i_imgSource, int i_nTargetSize, bool i_bSmoothingEnabled, bool i_bAddShadow)
        {
            // Images with an alpha channel never get the drop shadow, whatever the caller asked
            // for.
            if (CoreUtils.CheckImageAlphaFlag(i_imgSource) == true)
            {
                i_bAddShadow = false;
            }

            Bitmap bmpMap = new Bitmap(i_nTargetSize, i_nTargetSize);
            Graphics gphMap = Graphics.FromImage(bmpMap);
            if (i_bSmoothingEnabled == true)
            {
                gphMap.InterpolationMode = InterpolationMode.HighQualityBicubic;
            }
            else
            {
                gphMap.InterpolationMode = InterpolationMode.NearestNeighbor;
            }

            // Fits the source inside the square while keeping its aspect ratio. A 200x100 source
            // in a target of 100 gives 100x50 at offset (0,25). A 100x200 source overflows the
            // height, so it switches to 50x100 at offset (25,0).
            float fScale = (float)i_imgSource.Height / (float)i_imgSource.Width;
            float fSizeX = bmpMap.Width;
            float fSizeY = bmpMap.Width * fScale;
            if (fSizeY > bmpMap.Height)
            {
                fScale = (float)i_imgSource.Width / (float)i_imgSource.Height;
                fSizeY = bmpMap.Height;
                fSizeX = bmpMap.Height * fScale;
            }

            float fX = (bmpMap.Width - fSizeX) / 2.0f;
            float fY = (bmpMap.Height - fSizeY) / 2.0f;

            // Rounds size and offset to whole pixels so the shadow rectangles and the border line
            // up with the drawn image.
            fSizeX = (float)Math.Round(fSizeX);
            fSizeY = (float)Math.Round(fSizeY);
            fX = (float)Math.Round(fX);
            fY = (float)Math.Round(fY);

            if (i_bAddShadow == true)
            {
                // The light and the dark rectangle are offset by 3 and 2 pixels to form the
                // shadow. The image is then drawn 3 pixels smaller at the origin so the shadow
                // shows on the right and bottom edges.
                gphMap.FillRectangle(s_brShadowLight, fX + 3, fY + 3, fSizeX - 4, fSizeY - 4);
                gphMap.DrawRectangle(s_penShadowLight, fX + 3, fY + 3, fSizeX - 4, fSizeY - 4);
                gphMap.FillRectangle(s_brShadowDark, fX + 2, fY + 2, fSizeX - 4, fSizeY - 4);
                gphMap.DrawRectangle(s_penShadowDark, fX + 2, fY + 2, fSizeX - 4, fSizeY - 4);

                // The shadow and border are drawn with the previous pixel offset mode. Only the
                // image itself uses HighQuality, and the old mode is restored before the black
                // outline is drawn.
                PixelOffsetMode prevPOM = gphMap.PixelOffsetMode;

                gphMap.PixelOffsetMode = PixelOffsetMode.HighQuality;
                gphMap.DrawImage(i_imgSource, fX, fY, fSizeX - 3, fSizeY - 3);

                gphMap.PixelOffsetMode = prevPOM;

                gphMap.DrawRectangle(Pens.Black, fX, fY, fSizeX - 3, fSizeY - 3);
            }
            else
            {
                gphMap.PixelOffsetMode = PixelOffsetMode.HighQuality;
                gphMap.DrawImage(i_imgSource, fX, fY, fSizeX, fSizeY);
            }

            // Dispose
            gphMap.Dispose();

            return bmpMap;
        }

        public static Bitmap CenterBitmap(Image i_imgSource, int i_nTargetSize)
        {
            Bitmap bmpMap = new Bitmap(i_nTargetSize, i_nTargetSize);
            Graphics gphMap = Graphics.FromImage(bmpMap);

            // The source is drawn at its own size and not scaled. A source larger than the target
            // is clipped on all sides, and odd differences give half-pixel offsets, such as 15.5
            // for a 33-pixel source in 64.
            float fX = (bmpMap.Width - i_imgSource.Width) / 2.0f;
            float fY = (bmpMap.Height - i_imgSource.Height) / 2.0f;

            gphMap.PixelOffsetMode = PixelOffsetMode.HighQuality;
            gphMap.DrawImage(i_imgSource, fX, fY, i_imgSource.Width, i_imgSource.Height);

            // Dispose
            gphMap.Dispose();

            return bmpMap;
        }

        public static bool CheckImageAlphaFlag(Image i_imgImage)
        {
            // Tests the HasAlpha bit in the GDI+ image flags. The flag describes the pixel format,
            // not whether any pixel is actually transparent.
            return ((i_imgImage.Flags & (int)ImageFlags.HasAlpha) == (int)ImageFlags.HasAlpha);
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////
        // Functions - EMail handling
        public static bool IsEMailAddress(string i_sEMailAddress)
        {
            if (i_sEMailAddress != null)
            {
                // Requires a local part of 4 to 30 characters that starts with a letter and ends
                // with a letter or digit. The domain must contain a dot followed by letters only.
                // Dots, hyphens and underscores are allowed inside both parts.
                return Regex.IsMatch(i_sEMailAddress, "^[a-zA-Z][\\w\\.-]{2,28}[a-zA-Z0-9]@[a-zA-Z0-9][\\w\\.-]*[a-zA-Z0-9]\\.[a-zA-Z][a-zA-Z\\.]*[a-zA-Z]$");
            }

            return false;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////
        // Functions - Path checking
        public static bool IsValidFileName(string i_sFileName)
        {
            // Trimming first makes a whitespace-only name invalid. A null name throws here.
            string sPath = i_sFileName.Trim();
            if (sPath != string.Empty)
            {
                // The invalid file name characters include path separators, so a name containing a
                // folder part is rejected.
                if (sPath.IndexOfAny(Path.GetInvalidFileNameChars()) == -1)
                {
                    return true;
                }
            }

            return false;
        }

        public static void CopyFolder(string i_sSourceFolder, string i_sDestinationFolder, bool i_bCopySubFolders, DCopyFolderCancellation i_delCopyFolderCancellation)
        {
            // A missing source is ignored without error, and the destination is left uncreated.
            if (Directory.Exists(i_sSourceFolder) == false)
            {
                return;
            }

            if (Directory.Exists(i_sDestinationFolder) == false)
            {
                Directory.CreateDirectory(i_sDestinationFolder);
            }

            // Files at this level are copied before subfolders are visited. File.Copy without an
            // overwrite flag throws if a file with the same name already exists in the
            // destination.
            string[] arrFiles = Directory.GetFiles(i_sSourceFolder);
            foreach (string sSourceFile in arrFiles)
            {
                // Check if operation has been canceled by an owner.
                if (i_delCopyFolderCancellation != null)
                {
                    // The cancellation delegate is polled before each file and each subfolder. A
                    // cancel inside a recursive call only ends that level, and the parent keeps
                    // going until its own next poll also returns true.
                    if (i_delCopyFolderCancellation() == true)
                    {
                        return;
                    }
                }

                string sSourceFileName = Path.GetFileName(sSourceFile);
                string sDestinationFile = Path.Combine(i_sDestinationFolder, sSourceFileName);
                File.Copy(sSourceFile, sDestinationFile);
            }

            if (i_bCopySubFolders == true)
            {
                string[] arrFolders = Directory.GetDirectories(i_sSourceFolder);
                foreach (string sSourceFolder in arrFolders)
                {
                    // Check if operation has been canceled by an owner.
                    if (i_delCopyFolderCancellation != null)
                    {
                        if (i_delCopyFolderCancellation() == true)
                        {
                            return;
                        }
                    }

                    string sSourceFolderName = Path.GetFileName(sSourceFolder);
                    string sDestinationFolder = Path.Combine(i_sDestinationFolder, sSourceFolderName);
                    // Recurses with the same settings, so the whole tree below the source is
                    // mirrored.
                    CopyFolder(sSourceFolder, sDestinationFolder, i_bCopySubFolders, i_delCopyFolderCancellation);
                }
            }
        }

        public static string GetBackupTime()
        {
            DateTime dtNow = DateTime.Now;

            // Local time as a 14-digit string of year, month, day, hour, minute and second, with
            // no separators. The fixed width makes plain string order match time order.
            return string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", dtNow.Year, dtNow.Month, dtNow.Day, dtNow.Hour, dtNow.Minute, dtNow.Second);
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////
        //  Functions - System
        public static void SetThreadLanguage(string i_sLanguage)
        {
            try
            {
                Thread currentThread = Thread.CurrentThread;

                // Passing false for useUserOverride ignores user customisations of the culture. An
                // unknown culture name throws on the first line, so neither culture changes and
                // the error is logged.
                currentThread.CurrentCulture = new CultureInfo(i_sLanguage, false);
                currentThread.CurrentUICulture = new CultureInfo(i_sLanguage, false);
            }
            catch (Exception e)
            {
                LogEx.Log(e.ToString());
            }
        }

        public static void OpenLink(string i_sLink)
        {
            try
            {
                // Process.Start with a single string hands the link or file to the system to open.
                // Any failure is logged rather than passed to the caller.
                Process p1 = Process.Start(i_sLink);
            }
            catch (Exception e)
            {
                LogEx.Log(e.ToString());
            }
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////
        //  P R I V A T E   E L E M E N T S ////////////////////////////////////////////////////////////

        private static readonly Color s_colDefaultColor = Color.White;
        /// <summary>
        /// Fixed culture for StringToFloat and FloatToString, independent of the thread culture.
        /// </summary>
        private static readonly NumberFormatInfo s_oNumberFormatInfo = new CultureInfo("en-US", false).NumberFormat;
        /// <summary>
        /// The light and dark greys are used only for the shadow drawn by
        /// ScaleBitmapToCenteredSquare.
        /// </summary>
        private static Brush s_brShadowLight = new SolidBrush(Color.FromArgb(210, 210, 210));
        private static Brush s_brShadowDark = new SolidBrush(Color.FromArgb(170, 170, 170));
        private static Pen s_penShadowLight = new Pen(Color.FromArgb(210, 210, 210), 1.0f);
        private static Pen s_penShadowDark = new Pen(Color.FromArgb(170, 170, 170), 1.0f);
    }
}
