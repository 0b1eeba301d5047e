namespace MelmeNia.Data
{
	/// <summary>
	/// SerializationInfo entry names.
	/// </summary>
	public static class SerializationDefs
	{
		public const string AppDataName = "AppData";
	}
}
