// Stand-in for the forms' hidden string table (p.cb). It decodes nothing: every id gives a stable
// token made of the prefix "cb" and the id ('n' for a minus sign), distinct per id, letters, digits
// and '_' only; the forms' .resx entries under hidden keys are keyed by these tokens.
namespace MelmeNia.Forms
{
	public static class p
	{
		public static string cb(int id)
		{
			return "cb" + id.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace('-', 'n');
		}
	}
}
