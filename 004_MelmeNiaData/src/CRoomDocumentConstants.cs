namespace MelmeNia.Data
{
	public partial class CRoomDocument
	{
		#region Constants

		private const string CROOMDOCUMENT_SERIALIZATION_NAME = "CRoomDocument";

		// String-table key of the "made by a newer version" message.
		public const string C_RESMNGR_PROJECT_FORMAT_TOONEW = "C_RESMNGR_PROJECT_FORMAT_TOONEW";
		// String-table key of the floor plane's label.
		public const string C_ROOMDOCSETTINGS_FLOORLABEL = "C_ROOMDOCSETTINGS_FLOORLABEL";

		// Stored in room documents as the floor's drawing id, the frames' tag and the layer names.
		public const string C_ROOMDOC_FLOOR_ID = "Floor";
		public const string C_ROOMDOC_FRAMEOBJ_TAG = "Frame";
		public const string C_ROOMDOC_LAYERNAME_TILES = "Tiles";
		public const string C_ROOMDOC_LAYERNAME_CLIPPING = "Clipping";
		public const string C_ROOMDOC_LAYERNAME_OBJECTS = "Objects";
		public const string C_ROOMDOC_LAYERNAME_DIMENSIONS = "Dimensions";
		public const string C_ROOMDOC_LAYERNAME_DEFAULT = "Default";

		#endregion Constants
	}
}
