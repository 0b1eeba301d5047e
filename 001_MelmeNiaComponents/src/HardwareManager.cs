using System;
using System.Net.NetworkInformation;

namespace MelmeNia.Components
{
	/// <summary>
	/// The hardware id that registration and licence files are bound to: this machine's MAC address.
	/// </summary>
	public static class HardwareManager
	{
		/// <summary>
		/// The physical address of the first network interface that has one (loopback left out),
		/// or null when there is none.
		/// </summary>
		public static string GetMacAddress()
		{
			try
			{
				foreach (NetworkInterface oInterface in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (oInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
						continue;
					byte[] arrAddress = oInterface.GetPhysicalAddress().GetAddressBytes();
					if (arrAddress.Length == 0 || Array.TrueForAll(arrAddress, b => b == 0))
						continue;
					return BitConverter.ToString(arrAddress);
				}
			}
			catch (Exception ex)
			{
				MelmeNia.Core.LogEx.Log("GetMacAddress failed: " + ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Strict comparison of the system's id with the id from a file; a missing id is never valid.
		/// </summary>
		public static bool IsMacAddressValid(string i_sSystemId, string i_sIdFromFile)
		{
			return !string.IsNullOrEmpty(i_sSystemId) && string.Equals(i_sSystemId, i_sIdFromFile, StringComparison.Ordinal);
		}
	}
}
