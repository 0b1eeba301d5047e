/*
 * Loads bitmaps, cursors, HTML text and formatted strings that are embedded in the executing
 * assembly. The static constructor derives each resource prefix from the assembly name, such as
 * "Name.Images", and builds a ResourceManager over "Name.ResourceStrings". Each loader joins a
 * prefix, a dot and a file name, then opens that manifest stream. Cursors are loaded on first
 * request and cached by enum value, so later calls return the same object.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;

using MelmeNia.Core;

namespace MelmeNia.Resources {
	public class ResourceManagerEx {
		/// <summary>
		/// Values serve as indexes into the cursor cache, which is sized by the member count, so
		/// they must stay contiguous from zero.
		/// </summary>
		public enum ECursorType {
			eArrow = 0,
			eArrowMove,
			eArrowClone,
			eArrowMoveClone,
			eMove,
			eEyedropper,
			ePan,
			eMagnifier,
			eSelectHand,
			eArrowMove2,
			eRotate,
		};
		/// <summary>
		/// Image shown for a library item whose file is missing.
		/// </summary>
		public const string RESNAME_UNKNOWNFILE = "UnknownFile.png";
		public static Bitmap GetBitmap(string i_sFileName) { return LoadBitmapImage(i_sFileName); }
		public static Cursor GetCursor(ECursorType i_eCursorType) {
			int nIndex = (int)i_eCursorType;

			// A cursor whose resource was missing is cached as null, so it is looked up again on
			// every call.
			Cursor pResult = s_arrCursors[nIndex];
			if (pResult != null) {
				// Return already loaded cursor.
				return pResult;
			}

			switch (i_eCursorType) {
				case ECursorType.eArrow:
					pResult = Cursors.Default;
					break;
				case ECursorType.eArrowMove:
					pResult = LoadManifestCursor("arrow-move-cursor-16x16.cur");
					break;
				case ECursorType.eArrowClone:
					pResult = LoadManifestCursor("arrow-clone-cursor-16x16.cur");
					break;
				case ECursorType.eArrowMoveClone:
					pResult = LoadManifestCursor("arrow-move-clone-cursor-16x16.cur");
					break;
				case ECursorType.eMove:
					pResult = LoadManifestCursor("move.cur");
					break;
				case ECursorType.eEyedropper:
					pResult = LoadManifestCursor("eyedropper.cur");
					break;
				case ECursorType.ePan:
					pResult = LoadManifestCursor("pan.cur");
					break;
				case ECursorType.eMagnifier:
					pResult = LoadManifestCursor("zoom-in-beta.cur");
					break;
				case ECursorType.eSelectHand:
					pResult = Cursors.Hand;
					break;
				case ECursorType.eArrowMove2:
					pResult = LoadManifestCursor("4-arrow_move-cursor_16x16.cur");
					break;
				case ECursorType.eRotate:
					pResult = LoadManifestCursor("Rotate.cur");
					break;
				default:
					return Cursors.Default;
			}
			s_arrCursors[nIndex] = pResult;
			return pResult;
		}
		public static string GetString(
			string i_sStringId,
			params object[] i_arrArgs) {
			// Formatting runs only when at least one argument is passed, so a string read with no
			// arguments keeps any literal braces it contains.
			string sString = s_pResourceManager.GetString(i_sStringId);
			if (i_arrArgs != null) {
				if (i_arrArgs.Length > 0) {
					sString = string.Format(sString, i_arrArgs);
				}
			}
			return sString;
		}
		public static string GetHtml(string i_sFileName) { return LoadHtml(i_sFileName); }
		static ResourceManagerEx() {
			// There is one cache slot per enum member, for example 11 slots for the 11 cursor
			// types.
			s_arrCursors = new Cursor[Enum.GetValues(typeof(ECursorType)).Length];

			s_pAssembly = Assembly.GetExecutingAssembly();
			s_sAssemblyName = s_pAssembly.GetName().Name;
			s_sImageFolderName = s_sAssemblyName + ".Images";
			s_sCursorFolderName = s_sAssemblyName + ".Cursors";
			s_sHtmlFolderName = s_sAssemblyName + ".Html";
			s_sFolderNameSeparator = s_sAssemblyName + ".";
			s_pResourceManager = new ResourceManager(
				s_sFolderNameSeparator + "ResourceStrings",
				s_pAssembly);
		}
		private static Bitmap LoadBitmapImage(string i_sFileName) {
			Stream pStream = GetManifestResourceStream(s_sImageFolderName, i_sFileName);
			if (pStream != null) {
				Bitmap pBitmap;
				// The bitmap is copied so that the returned image does not depend on the stream. A
				// Bitmap built from a stream needs that stream kept open, and this one is closed
				// right after.
				using (Bitmap pSource = new Bitmap(pStream)) {
					pBitmap = new Bitmap(pSource);
				}
				pStream.Close();
				return pBitmap;
			}
			// A null result means no embedded resource has that name.
			return null;
		}
		private static Cursor LoadManifestCursor(string i_sFileName) {
			Stream pStream = GetManifestResourceStream(s_sCursorFolderName, i_sFileName);
			if (pStream != null) {
				Cursor pCursor = new Cursor(pStream);
				pStream.Close();
				return pCursor;
			}
			return null;
		}
		private static string LoadHtml(string i_sFileName) {
			Stream pStream = null;
			StringBuilder sbHtml = new StringBuilder(1048576);
			try {
				pStream = GetManifestResourceStream(s_sHtmlFolderName, i_sFileName);
				if (pStream != null) {
					using (StreamReader srReader = new StreamReader(pStream)) {
						string sLine;
						// ReadLine drops line breaks, so each line gets one back.
						while ((sLine = srReader.ReadLine()) != null) {
							// AppendLine uses Environment.NewLine, so the returned text has
							// platform line breaks whatever the resource used.
							sbHtml.AppendLine(sLine);
						}
						pStream.Close();
						return sbHtml.ToString();
					}
				}
			} catch (System.Exception ex) {
				// Any read failure is logged and falls through to return null, the same result as
				// a missing resource.
				LogEx.Log(ex.ToString());
			}
			return null;
		}
		private static Stream GetManifestResourceStream(string i_sFolderName, string i_sFileName) {
			// Names are matched exactly, for example "Name.Images" plus "UnknownFile.png" gives
			// "Name.Images.UnknownFile.png".
			return s_pAssembly.GetManifestResourceStream(i_sFolderName + "." + i_sFileName);
		}
		private static readonly Assembly s_pAssembly;
		private static ResourceManager s_pResourceManager;
		private static readonly string s_sAssemblyName;
		private static readonly string s_sImageFolderName;
		private static readonly string s_sCursorFolderName;
		private static readonly string s_sHtmlFolderName;
		private static readonly string s_sFolderNameSeparator;
		/// <summary>
		/// This is filled lazily by GetCursor and shared by all callers.
		/// </summary>
		private static Cursor[] s_arrCursors;
	};
};
