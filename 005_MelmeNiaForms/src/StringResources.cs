namespace MelmeNia.Forms
{
	/// <summary>
	/// Format texts of the library item browser's filter line.
	/// </summary>
	public static class StringResources
	{
		/// <summary>Width and height, in cm.</summary>
		public const string Dimensions = "{0} x {1} cm";

		/// <summary>Two item types shown together.</summary>
		public const string FilterItems = "{0}, {1}";
	}
}
