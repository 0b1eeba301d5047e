namespace MelmeNia.Forms
{
	/// <summary>
	/// Names shared by the forms.
	/// </summary>
	public static class Constants
	{
		public static class Help
		{
			/// <summary>Help page of the 3D room view.</summary>
			public const string ROOM_VIEW_3D = "RoomView3D.html";
		}
	}
}
