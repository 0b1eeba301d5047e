namespace MelmeNia.Forms
{
	public partial class RoomSettingsShapeForm
	{
		/// <summary>
		/// What the shape editor works on: the floor outline, the selected wall's outline, or
		/// picking a wall in the view.
		/// </summary>
		private enum EMode
		{
			Floor,
			Wall,
			View,
		}
	}
}
