using System;

namespace MelmeNia.Forms
{
	/// <summary>
	/// Text helpers of the forms.
	/// </summary>
	public static class StringUtils
	{
		/// <summary>
		/// Prepares a text from the string table for display: written line breaks ("\n") become
		/// real ones.
		/// </summary>
		public static string Prepare(string i_sText)
		{
			return i_sText == null ? null : i_sText.Replace("\\n", Environment.NewLine);
		}
	}
}
