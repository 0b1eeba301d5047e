// Stand-in for the program's hidden string table j.at (used by DemoDefs). It decodes nothing: every
// id gives a stable token made of the prefix "at" and the id ('n' for a minus sign), distinct per id,
// letters, digits and '_' only, so it is safe as a path segment, a dictionary key and a format string.
namespace MelmeNia.Logic
{
	public static class j
	{
		public static string at(int id)
		{
			return "at" + id.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace('-', 'n');
		}
	}
}
