using System;

namespace MelmeNia.Components
{
	/// <summary>
	/// Text helpers of the update check's log and request.
	/// </summary>
	public static class ExceptionLog
	{
		/// <summary>
		/// Expands the environment variables (%NAME%) that a text holds.
		/// </summary>
		public static string ExpandText(string i_sText)
		{
			return i_sText == null ? null : Environment.ExpandEnvironmentVariables(i_sText);
		}
	}
}
