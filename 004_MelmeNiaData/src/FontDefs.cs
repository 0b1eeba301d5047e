/*
 * Defines one shared font family name constant, "Arial", for other code to use.
 */
namespace MelmeNia.Data
{
    public static class FontDefs
    {
        public const string sc_sRenderDemoModeRenderFontFamily_3 = "Arial";
    }
}
