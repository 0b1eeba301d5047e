namespace MelmeNia.Data {
	public partial class CLibraryItem {
		// SerializationInfo entry of a library item's data.
		public const string SerializationKey = "CLibraryItem";
	}
}
