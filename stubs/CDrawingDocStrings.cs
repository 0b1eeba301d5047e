// Stand-in for CDrawingDoc's hidden string table (cs). It decodes nothing: every id gives a stable
// token made of the prefix "cs" and the id ('n' for a minus sign), distinct per id, letters, digits
// and '_' only, so the same id always names the same serialization entry.
namespace MelmeNia.Data
{
	public partial class CDrawingDoc
	{
		private static string cs(int id)
		{
			return "cs" + id.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace('-', 'n');
		}
	}
}
