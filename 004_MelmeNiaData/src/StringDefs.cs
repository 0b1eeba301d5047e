namespace MelmeNia.Data
{
    public static class StringDefs
    {
        // Demo watermark drawn over rendered planes: {0} product and version, {1} the options
        // dialog's caption, {2} the web address.
        public const string DemoModeWaterMark = "{0}\nDEMO VERSION\nRegister in {1}\n{2}";
    }
}
