// Stand-in for the program's hidden string table (StringTable.cp). It decodes nothing: every id
// gives a stable token made of the prefix "cp" and the id ('n' for a minus sign), distinct per id,
// letters, digits and '_' only, so it is safe as a file name, a dictionary key and a format string.
namespace MelmeNia.Components
{
	public static class StringTable
	{
		public static string cp(int id)
		{
			return "cp" + id.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace('-', 'n');
		}
	}
}
