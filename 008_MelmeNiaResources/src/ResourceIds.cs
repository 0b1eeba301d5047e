namespace MelmeNia.Resources {
	/// <summary>
	/// Keys of the string table read through ResourceManagerEx.GetString. Each value is its own name.
	/// </summary>
	public static class ResourceIds {
		public const string IDC_DrawingSetNewerDocumentError = "IDC_DrawingSetNewerDocumentError";
		public const string IDD_OptionsPreferences = "IDD_OptionsPreferences";
	}
}
