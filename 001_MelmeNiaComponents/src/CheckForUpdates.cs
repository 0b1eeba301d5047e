/*
 * Reads named values out of an info string and builds a formatted request string for the update
 * check. Each Is… method asks ExtractVariableFromCFUInfo for one named variable.
 * IsNewVersionAvailable then compares the value it gets with the running version by packing both
 * into integers through GetIntFromVersion. GetUrlCFU fills a template with the license or demo
 * text, the running version, a computer code and the OS version.
 */
using System;
using MelmeNia.Core;

namespace MelmeNia.Components
{
	public class CheckForUpdates
	{
		#region public definitions
		public const string def_sNewVersionInfoWWW = @"http://www.cadvendor.example/news.html";
		public const string def_sNewVersionDownloadWWW = @"http://www.cadvendor.example/download.html";
		#endregion
		#region license blocked and expired checks
		public static bool IsLicenseExpired(string cfuInfo, out string activeLicense)
		{
			// True when the variable is found with a value; that value leaves through
			// activeLicense, which is empty otherwise.
			if (ExtractVariableFromCFUInfo(cfuInfo, StringTable.cp(1527535451), out activeLicense))
			{
				return true;
			}

			return false;
		}
		public static bool IsLicenseBlocked(string cfuInfo, out string activeLicense)
		{
			if (ExtractVariableFromCFUInfo(cfuInfo, StringTable.cp(1527535428), out activeLicense))
			{
				return true;
			}

			return false;
		}
		public static bool IsNewVersionAvailable(string cfuInfo, out string newVersion)
		{
			if (!ExtractVariableFromCFUInfo(cfuInfo, StringTable.cp(1527535409), out newVersion))
				return false;
			// Text identical to the running version means nothing new.
			if (newVersion == StringTable.cp(1527534741))
				return false;

			// Failures to parse get opposite extremes: Int32.MinValue for the running version and
			// Int32.MaxValue for the offered one, so a failure on either side makes the offer
			// count as newer.
			int nActiveVersion = GetIntFromVersion(StringTable.cp(1527534741), Int32.MinValue);
			int nNewVersion = GetIntFromVersion(newVersion, Int32.MaxValue);

			// Only a strictly older offer is rejected, e.g. running 2.5 (2050000) against offered
			// 2.4.9 (2040900) returns false.
			if (nActiveVersion > nNewVersion)
				return false;

			return true;
		}
		#endregion
		#region private tools
		public static string GetUrlCFU()
		{
			// In demo mode a fixed string takes the place of the license identifier.
			string sActiveLicense = RegistrationManager.sp_bDemoMode ? StringTable.cp(1527535418) : RegistrationManager.sp_sLicenseId;
			string sComputerId = CCheckForUpdatesCloud.GetComputerCode().ToString();

			// The template goes through ExceptionLog.ExpandText first, then receives four
			// arguments in this order: license, running version, computer code, OS version.
			return string.Format
			(
				ExceptionLog.ExpandText(StringTable.cp(1527535394)),
				new object[]
				{
					sActiveLicense,
					StringTable.cp(1527534741),
					sComputerId,
					Environment.OSVersion.Version.ToString()
				}
			);
		}
		private static bool ExtractVariableFromCFUInfo(string i_sCFUInfo, string i_sVarName, out string o_sVarValue)
		{
			o_sVarValue = string.Empty;

			if (CoreUtils.IsEmptyString(i_sCFUInfo))
				return false;

			// The span runs from the first occurrence of the name to the end of its last
			// occurrence. Split by the separator with empty entries dropped, it has to give
			// exactly three parts, and the middle one is taken as the value.
			int nVarNameStart = i_sCFUInfo.IndexOf(i_sVarName);
			if (nVarNameStart == -1)
				return false;
			int nVarNameEnd = i_sCFUInfo.LastIndexOf(i_sVarName);
			if (nVarNameEnd == -1)
				return false;
			nVarNameEnd += i_sVarName.Length;

			if (nVarNameStart == nVarNameEnd)
			{
				LogEx.Log(StringTable.cp(1527535493) + i_sCFUInfo + StringTable.cp(1527533649) + i_sVarName);
				return false;
			}

			string[] arrValues = i_sCFUInfo.Substring(nVarNameStart, nVarNameEnd - nVarNameStart).Split(new string[] { StringTable.cp(1527533633) }, StringSplitOptions.RemoveEmptyEntries);
			if (arrValues.Length != 3)
			{
				LogEx.Log(StringTable.cp(1527535493) + i_sCFUInfo + StringTable.cp(1527533649) + i_sVarName);
				return false;
			}

			o_sVarValue = arrValues[1];
			if (o_sVarValue == string.Empty)
			{
				LogEx.Log(StringTable.cp(1527533641) + i_sCFUInfo + StringTable.cp(1527533649) + i_sVarName);
				return false;
			}

			return true;
		}
		private static int GetIntFromVersion(string i_sVersion, int i_nReturnDefaultValue)
		{
			try
			{
				string[] arrVersionValues = i_sVersion.Split('.');

				int nMajor = 0;
				int nMinor = 0;
				int nBuild = 0;
				int nRevision = 0;

				if (arrVersionValues.Length == 2)
				{
					nMajor = Int32.Parse(arrVersionValues[0]);
					nMinor = Int32.Parse(arrVersionValues[1]);
				}
				else if (arrVersionValues.Length == 3)
				{
					nMajor = Int32.Parse(arrVersionValues[0]);
					nMinor = Int32.Parse(arrVersionValues[1]);
					nBuild = Int32.Parse(arrVersionValues[2]);
				}
				else if (arrVersionValues.Length == 4)
				{
					nMajor = Int32.Parse(arrVersionValues[0]);
					nMinor = Int32.Parse(arrVersionValues[1]);
					nBuild = Int32.Parse(arrVersionValues[2]);
					nRevision = Int32.Parse(arrVersionValues[3]);
				}
				else
				{
					return i_nReturnDefaultValue;
				}

				nMajor *= 1000000;
				nMinor *= 10000;
				nBuild *= 100;

				return nMajor + nMinor + nBuild + nRevision;
			}
			catch (Exception e)
			{
				LogEx.Log(string.Format(StringTable.cp(1527533595), i_sVersion, e.ToString()));
			}

			return i_nReturnDefaultValue;
		}
		#endregion
	}
}
