namespace MelmeNia.Data
{
	public static class STR
	{
		// SerializationInfo entry of a wall vertex's data.
		public const string CRoomVertex = "CRoomVertex";

		public const string RoomVertex = "A wall vertex within this room document was created by a newer version of MelmeNia.  This version cannot read it.";
	}
}
