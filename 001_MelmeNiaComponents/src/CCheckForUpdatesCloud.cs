using System;

namespace MelmeNia.Components
{
	/// <summary>
	/// The update check's view of this computer; it makes no network access.
	/// </summary>
	public static class CCheckForUpdatesCloud
	{
		/// <summary>
		/// A number that stays the same for this computer and user (an FNV-1a hash of their names),
		/// sent with the update request in place of anything that identifies them.
		/// </summary>
		public static uint GetComputerCode()
		{
			uint nHash = 2166136261;
			foreach (char c in Environment.MachineName + "\\" + Environment.UserName)
			{
				nHash = (nHash ^ c) * 16777619;
			}
			return nHash;
		}
	}
}
