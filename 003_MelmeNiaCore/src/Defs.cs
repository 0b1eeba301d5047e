/*
 * Holds product-wide constants: product identity strings, file extensions in three spellings,
 * transparency levels and the states of a background worker. Nothing here keeps state. Its only
 * logic is the pair of methods that join the product name with a version. CoreUtils uses the
 * product name to name its shared application data folder.
 */
namespace MelmeNia.Core
{
    /////////////////////////////////////////////////////////////////////////////////////////////////
    //  P U B L I C   C L A S S E S ////////////////////////////////////////////////////////////////
    //  Defs //////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////////////////
    public class Defs
    {
        /////////////////////////////////////////////////////////////////////////////////////////////////
        //  P U B L I C   E L E M E N T S //////////////////////////////////////////////////////////////

        /////////////////////////////////////////////////////////////////////////////////////////////////
        // Constants
        public static readonly char[] def_arrBackslashChar = new char[] { '\\' };

        /////////////////////////////////////////////////////////////////////////////////////////////////
        //  P U B L I C   S T R U C T S ////////////////////////////////////////////////////////////////

        public struct ProductDefs
        {
            public const string def_sCompanyName = "ZalnoVik";
            public const string def_sCompanyWWW = "www.vendor.example";
            public const string def_sReleaseYear = "2020";
            /// <summary>
            /// CoreUtils.GetApplicationDataFolder appends this name to the common application data
            /// path, so changing it moves the data folder and, with it, the log file.
            /// </summary>
            public const string def_sProductName = "MelmeNia";
            public const string def_sProductVersion = "1.6";
            public const string def_sProductRegistrationEMail = "register@vendor.example";

            public const string def_sProductRegistrationFileName = "MelmeNia.register";
            public const string def_sProductLicenseFileName = "MelmeNia.license";

            public static string GetProductNameAndVersion()
            {
                // Uses the built-in version constant, so the result changes only when that
                // constant does.
                return GetProductNameAndVersion(def_sProductVersion);
            }

            public static string GetProductNameAndVersion(string i_sProductVersion)
            {
                // Joins name and version with a single space, for example "MelmeNia 1.6".
                return string.Format("{0} {1}", Defs.ProductDefs.def_sProductName, i_sProductVersion);
            }
        }

        public struct FileDefs
        {
            // Extensions without the dot prefix.
            public const string def_sExtensionWithoutDot_BitmapFile_BMP = "bmp";
            public const string def_sExtensionWithoutDot_BitmapFile_PNG = "png";
            public const string def_sExtensionWithoutDot_BitmapFile_JPG = "jpg";
            public const string def_sExtensionWithoutDot_BitmapFile_JPEG = "jpeg";
            public const string def_sExtensionWithoutDot_ObjectFile_OBJ = "obj";
            public const string def_sExtensionWithoutDot_ObjectFile_MTL = "mtl";
            public const string def_sExtensionWithoutDot_JointFile_JNT = "jnt";
            public const string def_sExtensionWithoutDot_RoomDocumentFile_FEL = "fel";

            // Extensions with the dot prefix.
            public const string def_sExtension_BitmapFile_BMP = ".bmp";
            public const string def_sExtension_BitmapFile_PNG = ".png";
            public const string def_sExtension_BitmapFile_JPG = ".jpg";
            public const string def_sExtension_BitmapFile_JPEG = ".jpeg";
            public const string def_sExtension_ObjectFile_OBJ = ".obj";
            public const string def_sExtension_ObjectFile_MTL = ".mtl";
            public const string def_sExtension_JointFile_JNT = ".jnt";
            public const string def_sExtension_RoomDocumentFile_FEL = ".fel";

            // Extensions for the filters (with the asterix and dot).
            public const string def_sExtensionFilter_BitmapFile_BMP = "*.bmp";
            public const string def_sExtensionFilter_BitmapFile_PNG = "*.png";
            public const string def_sExtensionFilter_BitmapFile_JPG = "*.jpg";
            public const string def_sExtensionFilter_BitmapFile_JPEG = "*.jpeg";
            public const string def_sExtensionFilter_ObjectFile_OBJ = "*.obj";
            public const string def_sExtensionFilter_ObjectFile_MTL = "*.mtl";
            public const string def_sExtensionFilter_JointFile_JNT = "*.jnt";
            public const string def_sExtensionFilter_RoomDocumentFile_FEL = "*.fel";
        }

        public struct TransparencyDefs
        {
            /// <summary>
            /// Alpha values on the 0 to 255 scale used by Color.FromArgb, where 255 is fully opaque
            /// and 0 is invisible.
            /// </summary>
            public const int def_nTransparencyLevel_Opaque = 255;
            public const int def_nTransparencyLevel_SemiTransparent = 128;
            public const int def_nTransparencyLevel_Transparent = 0;
        }

        /// <summary>
        /// Marks the phase of a background job: start, each step, stop.
        /// </summary>
        public enum EBackgroundWorkerState
        {
            eStart,
            eStep,
            eStop
        }
    }
}
