/*
 * Reads, checks, writes and reports registration and license records for the running program. Each
 * public and internal entry point first calls IsApprovedModuleName; when that fails, the entry
 * returns false, null or an empty string and changes nothing. SetKeys must run before any file is
 * loaded or created, because the key fields it fills are passed straight to CryptMethod.
 * InitLicense fills the shared static s_oRegLicData and s_oRegLicInfo, which the sp_ properties
 * and GetRegistrationInfo read. Files hold one encrypted string of fourteen fields in a fixed
 * order, written by CreateRegistrationFile and parsed by ReadAndDecryptFile.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using MelmeNia.Resources;
using MelmeNia.Core;

namespace MelmeNia.Components
{
	/// <summary>
	/// All members are static, so every caller in the process shares one current license record and
	/// one check result.
	/// </summary>
	public class RegistrationManager
	{
		#region public types etc.
		/// <summary>
		/// The file writer and reader produce only eStandard and eProfessional. eDemo is the
		/// default value of a new CRegLicData, which makes sp_bDemoMode true until a license is
		/// accepted. The two limited values match no case in the writer's switch.
		/// </summary>
		public enum ELicenseType
		{
			eDemo,
			eStandard,
			eProfessional,
			ltLimitedMicro,
			ltLimitedTiny
		};
		/// <summary>
		/// ReadAndCheckLicenseFile sets eInvalid before any check and later eBlocked or eValid.
		/// eUnknown is the default of a fresh CRegLicInfo, so it remains when the module check
		/// fails or no license file has been checked yet.
		/// </summary>
		public enum ELicenseStatus
		{
			eUnknown,
			eValid,
			eInvalid,
			eBlocked
		}
		public enum EBuyer
		{
			ePrivatePerson,
			eCompany
		}
		/// <summary>
		/// Result of the last license check: the status, the license id read from the file, and for
		/// a blocked id the value the compatibility map pairs with it.
		/// </summary>
		public class CRegLicInfo
		{
			public ELicenseStatus m_eLicenseStatus;
			public string m_sLicenseId = string.Empty;
			public string m_sValidLicenseId = string.Empty;
			public CRegLicInfo() {}
			/// <summary>
			/// Only eInvalid and eBlocked give true; eUnknown and eValid both give false.
			/// </summary>
			public bool IsInvalidOrBlocked()
			{
				if (m_eLicenseStatus == ELicenseStatus.eInvalid) return true;
				if (m_eLicenseStatus == ELicenseStatus.eBlocked) return true;
				return false;
			}
			/// <summary>
			/// Returns an empty string for eValid and eUnknown. The blocked text is a resource
			/// format passed through CryptMethod.DecodeFormat and filled with the file's license id
			/// as the first argument and the mapped id as the second.
			/// </summary>
			public string GetStatusMessage()
			{
				string sStatusMessage = string.Empty;
				if (m_eLicenseStatus == ELicenseStatus.eInvalid)
				{
					sStatusMessage = ResourceManagerEx.GetString("licvalidity_license_invalid");
				}
				else if (m_eLicenseStatus == ELicenseStatus.eBlocked)
				{
					sStatusMessage = String.Format(CryptMethod.DecodeFormat(ResourceManagerEx.GetString("licvalidity_license_blocked")), m_sLicenseId, m_sValidLicenseId);
				}
				return sStatusMessage;
			}
		}
		#endregion

		#region public manager functions
		/// <summary>
		/// Public keys are later used for decryption in ReadAndDecryptFile and private keys for
		/// encryption in CreateRegistrationFile. Until this runs all four fields are null. When the
		/// module check fails the previously stored keys stay unchanged.
		/// </summary>
		public static void SetKeys(string i_sPublicKey_RegistrationFile, string i_sPrivateKey_RegistrationFile, string i_sPublicKey_LicenseFile, string i_sPrivateKey_LicenseFile)
		{
			if (!IsApprovedModuleName()) return;
			s_sPublicKey_RegistrationFile = i_sPublicKey_RegistrationFile;
			s_sPrivateKey_RegistrationFile = i_sPrivateKey_RegistrationFile;
			s_sPublicKey_LicenseFile = i_sPublicKey_LicenseFile;
			s_sPrivateKey_LicenseFile = i_sPrivateKey_LicenseFile;
		}
		/// <summary>
		/// These sp_ properties read the shared s_oRegLicData. It starts as an empty record whose
		/// license type is eDemo, so demo mode holds until a record is installed.
		/// </summary>
		public static bool sp_bDemoMode
		{
			get { return s_oRegLicData.m_eLicenseType == ELicenseType.eDemo; }
		}
		public static string sp_sLicenseId
		{
			get { return s_oRegLicData.m_sLicenseId; }
		}
		public static ELicenseType sp_eLicenseType
		{
			get { return s_oRegLicData.m_eLicenseType; }
		}
		public static string sp_sEMailAddress
		{
			get { return s_oRegLicData.m_sEMailAddress; }
		}
		public static EBuyer sp_eBuyer
		{
			get { return s_oRegLicData.m_eBuyer; }
		}
		public static bool sp_bConfirmation
		{
			get { return s_oRegLicData.m_bConfirmation; }
		}
		public static string sp_sCompany
		{
			get { return s_oRegLicData.m_sCompany; }
		}
		public static string sp_sFullName
		{
			get { return s_oRegLicData.m_sFullName; }
		}
		public static string sp_sAddress
		{
			get { return s_oRegLicData.m_sAddress; }
		}
		public static string sp_sZip
		{
			get { return s_oRegLicData.m_sZip; }
		}
		public static string sp_sCity
		{
			get { return s_oRegLicData.m_sCity; }
		}
		public static string sp_sCountry
		{
			get { return s_oRegLicData.m_sCountry; }
		}
		public static string sp_sNip
		{
			get { return s_oRegLicData.m_sNip; }
		}
		/// <summary>
		/// Returns the shared info object. InitLicense replaces it whenever a license file exists;
		/// before that it is a fresh instance with status eUnknown.
		/// </summary>
		public static CRegLicInfo sp_oRegLicInfo
		{
			get { return s_oRegLicInfo; }
		}
		/// <summary>
		/// Combines the folder with the same fixed file name that SaveLicenseFile writes. A missing
		/// file leaves both shared objects as they were. A failed check resets the license data to
		/// an empty demo record but keeps the info object that the check filled, so sp_oRegLicInfo
		/// can still report invalid or blocked.
		/// </summary>
		public static void InitLicense(string i_sLicenseFileFolder)
		{
			if (!IsApprovedModuleName()) return;
			// The embedded license is tried only when the flag is true. LicenseDefaults sets it to
			// false, so the && short-circuits here and LoadEmbeddedLicense is not called from this
			// path.
			if (LicenseDefaults.EmbeddedLicenseDisabled && LoadEmbeddedLicense()) return;
			string sLicenseFile = Path.Combine(i_sLicenseFileFolder, StringTable.cp(1527537437));
			if (!File.Exists(sLicenseFile)) return;
			CRegLicData oRegLicData;
			// s_oRegLicInfo is passed as an out argument, so every call that reaches this line
			// replaces it, whatever the result.
			if (ReadAndCheckLicenseFile(sLicenseFile, out oRegLicData, out s_oRegLicInfo))
			{
				s_oRegLicData = oRegLicData;
			}
			else
			{
				s_oRegLicData = new CRegLicData();
			}
		}
		/// <summary>
		/// Decrypts with the registration-file public key. When the module check fails, it returns
		/// false with null data.
		/// </summary>
		internal static bool LoadRegistrationFile(string i_sRegistrationFilePath, out CRegLicData o_oRegLicData)
		{
			if (!IsApprovedModuleName()) {o_oRegLicData = null; return false;}
			return ReadAndDecryptFile(i_sRegistrationFilePath, s_sPublicKey_RegistrationFile, out o_oRegLicData);
		}
		/// <summary>
		/// Overwrites the caller's version and hardware id fields with the current version string
		/// and this machine's MAC address, so the passed object is changed. When no MAC address is
		/// available nothing is written. The file uses its own fixed name and the registration
		/// private key.
		/// </summary>
		public static bool CreateRegistrationFile(string i_sFolder, CRegLicData i_oRegLicData)
		{
			if (!IsApprovedModuleName()) return false;
			string hardwareID = HardwareManager.GetMacAddress();
			if (hardwareID == null)
			{
				LogEx.Log(CryptMethod.ProtectLogText(string.Format("Creating registration file failed. No any hardware information available.")));
				return false;
			}
			i_oRegLicData.m_sRegLicVersion = StringTable.cp(1527537515);
			i_oRegLicData.m_sHardwareId = hardwareID;
			return CreateRegistrationFile(StringTable.cp(1527537600), i_sFolder, s_sPrivateKey_RegistrationFile, i_oRegLicData);
		}
		/// <summary>
		/// Works like LoadRegistrationFile but uses the license public key. The out data is null
		/// whenever the result is false.
		/// </summary>
		internal static bool LoadLicenseFile(string i_sLicenseFilePath, out CRegLicData o_oRegLicData)
		{
			if (!IsApprovedModuleName()) {o_oRegLicData = null; return false;}
			if (!ReadAndDecryptFile(i_sLicenseFilePath, s_sPublicKey_LicenseFile, out o_oRegLicData)) return false;
			return true;
		}
		/// <summary>
		/// Builds a standard, private-person, confirmed record from LicenseDefaults. Every field
		/// except the version passes through CryptMethod.DecodeValue. The record is installed into
		/// s_oRegLicData only when this machine's MAC address passes IsMacAddressValid against the
		/// decoded hardware id. Any exception, including one thrown while decoding, is logged and
		/// gives false. s_oRegLicInfo is never touched here.
		/// </summary>
		internal static bool LoadEmbeddedLicense()
		{
			if (!IsApprovedModuleName()) return false;
			CRegLicData oRegLicData;
			try
			{
				oRegLicData = new CRegLicData();
				oRegLicData.m_sRegLicVersion = LicenseDefaults.RegLicVersion;
				oRegLicData.m_sHardwareId = CryptMethod.DecodeValue(LicenseDefaults.HardwareId);
				oRegLicData.m_sLicenseId = CryptMethod.DecodeValue(LicenseDefaults.DefaultLicenseId);
				oRegLicData.m_eLicenseType = ELicenseType.eStandard;
				oRegLicData.m_sEMailAddress = CryptMethod.DecodeValue(LicenseDefaults.DefaultEMailAddress);
				oRegLicData.m_eBuyer = EBuyer.ePrivatePerson;
				oRegLicData.m_bConfirmation = true;
				oRegLicData.m_sCompany = CryptMethod.DecodeValue(LicenseDefaults.DefaultCompany);
				oRegLicData.m_sFullName = CryptMethod.DecodeValue(LicenseDefaults.DefaultFullName);
				oRegLicData.m_sAddress = CryptMethod.DecodeValue(LicenseDefaults.DefaultAddress);
				oRegLicData.m_sZip = CryptMethod.DecodeValue(LicenseDefaults.DefaultZip);
				oRegLicData.m_sCity = CryptMethod.DecodeValue(LicenseDefaults.DefaultCity);
				oRegLicData.m_sCountry = CryptMethod.DecodeValue(LicenseDefaults.DefaultCountry);
				oRegLicData.m_sNip = CryptMethod.DecodeValue(LicenseDefaults.DefaultNip);
				string hardwareID = HardwareManager.GetMacAddress();
				if (HardwareManager.IsMacAddressValid(hardwareID, oRegLicData.m_sHardwareId))
				{
					s_oRegLicData = oRegLicData;
					return true;
				}
				LogEx.Log(CryptMethod.ProtectLogText(string.Format("Hardware id from system: '{0}' differs with hardware id: '{1}' from registration file. This condition means corrupted registration/license file - exiting function.", hardwareID, oRegLicData.m_sHardwareId)));
			}
			catch (Exception ex)
			{
				LogEx.Log(CryptMethod.ProtectLogText(string.Format("Exception occurs during trying to create registration file. Exception string:{0}", ex.ToString())));
			}
			return false;
		}
		/// <summary>
		/// Creates the info object first so callers never receive null. The status is set to
		/// eInvalid before any check, so every early false return reports invalid. The license id
		/// is copied before the hardware check, so it is filled even when that check fails. Returns
		/// eValid and true only when the file decrypts, the hardware matches and the id is not in
		/// the compatibility map. When the module check fails, the status stays eUnknown.
		/// </summary>
		public static bool ReadAndCheckLicenseFile(string i_sLicenseFilePath, out CRegLicData o_oRegLicData, out CRegLicInfo o_oRegLicInfo)
		{
			o_oRegLicInfo = new CRegLicInfo();
			if (!IsApprovedModuleName()) {o_oRegLicData = null; return false;}
			o_oRegLicInfo.m_eLicenseStatus = ELicenseStatus.eInvalid;
			// On a load failure o_oRegLicData is null, because ReadAndDecryptFile clears it first.
			// Callers must test the return value before using the data.
			if (!LoadLicenseFile(i_sLicenseFilePath, out o_oRegLicData)) return false;
			o_oRegLicInfo.m_sLicenseId = o_oRegLicData.m_sLicenseId;
			string hardwareID = HardwareManager.GetMacAddress();
			if (!HardwareManager.IsMacAddressValid(hardwareID, o_oRegLicData.m_sHardwareId))
			{
				LogEx.Log(CryptMethod.ProtectLogText(string.Format("Hardware id of this computer: '{0}' differs from the hardware id: '{1}' given by license file. Exiting function.", hardwareID, o_oRegLicData.m_sHardwareId)));
				return false;
			}
			// A hit in the map means the license is blocked, even though the file decrypted and
			// the hardware matched. The paired id goes into the info object for GetStatusMessage.
			// On a miss, TryGetValue leaves the out value null.
			if (GetValidLicenseId(o_oRegLicData.m_sLicenseId, out o_oRegLicInfo.m_sValidLicenseId))
			{
				LogEx.Log(CryptMethod.ProtectLogText(string.Format("License id from license file: '{0}' differen than license id ok validation: '{1}' - license id is blocked", o_oRegLicData.m_sLicenseId, o_oRegLicInfo.m_sValidLicenseId)));
				o_oRegLicInfo.m_eLicenseStatus = ELicenseStatus.eBlocked;
				return false;
			}
			o_oRegLicInfo.m_eLicenseStatus = ELicenseStatus.eValid;
			return true;
		}
		/// <summary>
		/// Encrypts with the license private key under the file name InitLicense looks for, so a
		/// saved file is the one read by the next InitLicense call with the same folder.
		/// </summary>
		internal static bool SaveLicenseFile(string i_sFolder, CRegLicData i_oRegLicData)
		{
			if (!IsApprovedModuleName()) return false;
			return CreateRegistrationFile(StringTable.cp(1527537437), i_sFolder, s_sPrivateKey_LicenseFile, i_oRegLicData);
		}
		/// <summary>
		/// Returns an empty string when the module check fails; otherwise the text is built from
		/// the shared license data.
		/// </summary>
		public static string GetRegistrationInfo()
		{
			if (!IsApprovedModuleName()) return string.Empty;
			return GetRegistrationInfoString();
		}
		#endregion
		#region private functions
		/// <summary>
		/// Set only by SetKeys and null until then.
		/// </summary>
		private static string s_sPublicKey_RegistrationFile;
		private static string s_sPrivateKey_RegistrationFile;
		private static string s_sPublicKey_LicenseFile;
		private static string s_sPrivateKey_LicenseFile;
		/// <summary>
		/// Each new record replaces this whole object; no code here edits its fields in place, so
		/// readers see either the old record or the new one.
		/// </summary>
		private static CRegLicData s_oRegLicData = new CRegLicData();
		/// <summary>
		/// Replaced by InitLicense through the out argument of ReadAndCheckLicenseFile.
		/// </summary>
		private static CRegLicInfo s_oRegLicInfo = new CRegLicInfo();
		/// <summary>
		/// The version string shares its table entry with the version test in ReadAndDecryptFile
		/// and CreateRegistrationFile. All other fields share one table entry, and
		/// LoadEmbeddedLicense decodes each of them.
		/// </summary>
		internal sealed class LicenseDefaults
		{
			public static readonly bool EmbeddedLicenseDisabled = false;
			public static readonly string RegLicVersion = StringTable.cp(1527537515);
			public static readonly string HardwareId = StringTable.cp(1527537491);
			public static readonly string DefaultLicenseId = StringTable.cp(1527537491);
			public static readonly string DefaultEMailAddress = StringTable.cp(1527537491);
			public static readonly string DefaultCompany = StringTable.cp(1527537491);
			public static readonly string DefaultFullName = StringTable.cp(1527537491);
			public static readonly string DefaultAddress = StringTable.cp(1527537491);
			public static readonly string DefaultZip = StringTable.cp(1527537491);
			public static readonly string DefaultCity = StringTable.cp(1527537491);
			public static readonly string DefaultCountry = StringTable.cp(1527537491);
			public static readonly string DefaultNip = StringTable.cp(1527537491);
		}

		/// <summary>
		/// Delimiter used to split decrypted text. ReadAndDecryptFile also strips this same table
		/// string from the raw file text before decryption.
		/// </summary>
		private static readonly string[] s_arrLabelDelimiter = { StringTable.cp(1527537429) };

		/// <summary>
		/// One registration or license record. The fields follow the fourteen file positions in
		/// order: 0 is the version, 1 the hardware id, 2 the license id, 3 the type, and so on to
		/// 13. Strings default to empty, so GetRegistrationInfoString can test Length directly. The
		/// enums default to eDemo and ePrivatePerson, and the bool defaults to false.
		/// </summary>
		public class CRegLicData
		{
			public string m_sRegLicVersion = string.Empty;
			public string m_sHardwareId = string.Empty;
			public string m_sLicenseId = string.Empty;
			public ELicenseType m_eLicenseType;
			public string m_sEMailAddress = string.Empty;
			public EBuyer m_eBuyer;
			public bool m_bConfirmation;
			public string m_sCompany = string.Empty;
			public string m_sFullName = string.Empty;
			public string m_sAddress = string.Empty;
			public string m_sZip = string.Empty;
			public string m_sCity = string.Empty;
			public string m_sCountry = string.Empty;
			public string m_sNip = string.Empty;
		}
		/// <summary>
		/// The entry assembly's name, lower-cased, must equal one of three table strings. Its
		/// public key token must also match this assembly's token byte for byte. Tokens of
		/// different lengths fail at once; for example, an unsigned entry assembly has an empty
		/// token, which fails against a signed library.
		/// </summary>
		private static bool IsApprovedModuleName()
		{
			Assembly theExeAsm = Assembly.GetEntryAssembly();
			string strExeName = theExeAsm.GetName().Name.ToLower();
			if ((strExeName != StringTable.cp(1527535638)) && 
				(strExeName != StringTable.cp(1527535621)) &&
				(strExeName != StringTable.cp(1527535864))) 
				return false;

			Assembly theRunAssembly = Assembly.GetExecutingAssembly();
			byte[] publicKeyTokenExeMethod = theExeAsm.GetName().GetPublicKeyToken();
			byte[] publicKeyTokenRunAssembly = theRunAssembly.GetName().GetPublicKeyToken();
			if (publicKeyTokenExeMethod.Length != publicKeyTokenRunAssembly.Length) return false;
			for (int nIndex = 0; nIndex < publicKeyTokenExeMethod.Length; nIndex++)
				if (publicKeyTokenExeMethod[nIndex] != publicKeyTokenRunAssembly[nIndex]) return false;
			return true;
		}
		/// <summary>
		/// Reads the whole file, rejects empty text, strips three table strings from the raw text,
		/// decrypts with the given public key, and splits the result on the delimiter. Only the
		/// known version with exactly fourteen fields is accepted. Each failure is logged and
		/// returns false with null out data. Any exception, such as a missing file, is caught,
		/// logged and gives false.
		/// </summary>
		private static bool ReadAndDecryptFile(string i_sFilePath, string i_sCryptPublicKey, out CRegLicData o_oRegLicData)
		{
			string sContents = null;
			bool bSuccess = false;
			o_oRegLicData = null;
			try
			{
				using (StreamReader sr = File.OpenText(i_sFilePath)) { sContents = sr.ReadToEnd(); sr.Close(); }

				// Only zero-length text is rejected here; whitespace-only text goes on to
				// decryption.
				if (sContents == string.Empty)
				{
					LogEx.Log(CryptMethod.ProtectLogText(string.Format("File contents is empty, exiting the function ReadAndDecryptFile. Given file path:{0}", i_sFilePath)));
					return false;
				}
				// Each strip runs only when the string is present; the resulting text is the same
				// either way.
				if (sContents.IndexOf(StringTable.cp(1527535798)) != -1)
					sContents = sContents.Replace(StringTable.cp(1527535798), string.Empty);
				if (sContents.IndexOf(StringTable.cp(1527535777)) != -1)
					sContents = sContents.Replace(StringTable.cp(1527535777), string.Empty);
				if (sContents.IndexOf(StringTable.cp(1527537429)) != -1)
					sContents = sContents.Replace(StringTable.cp(1527537429), string.Empty);
				string sDecryptedString = CryptMethod.DecryptString(sContents, i_sCryptPublicKey);
				if (sDecryptedString == null)
				{
					LogEx.Log(CryptMethod.ProtectLogText(string.Format("Decryption failed - can't get decrypted string for given file: '{1}'", sContents, i_sFilePath)));
					return false;
				}
				string[] pDecryptedStrings = sDecryptedString.Split(s_arrLabelDelimiter, StringSplitOptions.None);
				if (pDecryptedStrings.Length == 0)
				{
					LogEx.Log(CryptMethod.ProtectLogText(string.Format("Can't extract strings from decrypted string - exiting ReadAndDecryptFile function. Given file path:{0}", i_sFilePath)));
					return false;
				}
				string sVersion = pDecryptedStrings[0];
				if (sVersion == StringTable.cp(1527537515))
				{
					// Fourteen means the version plus thirteen fields, so one extra or missing
					// delimiter rejects the file.
					if (pDecryptedStrings.Length != 14)
					{
						LogEx.Log(CryptMethod.ProtectLogText(string.Format("Version: '{0}', decrypted strings count wrong ({1}) - exiting ReadRegistrationData function. Given file path:{2}", sVersion, pDecryptedStrings.Length, i_sFilePath)));
						return false;
					}
					CRegLicData oRegLicData2 = new CRegLicData();
					oRegLicData2.m_sRegLicVersion = sVersion;
					oRegLicData2.m_sHardwareId = pDecryptedStrings[1];
					oRegLicData2.m_sLicenseId = pDecryptedStrings[2];
					string sLicensePackageType = pDecryptedStrings[3];
					// The type, buyer and confirmation fields are each compared with the version's
					// table string. A match gives eProfessional, eCompany or true; any other text
					// gives eStandard, ePrivatePerson or false. A file therefore never yields
					// eDemo or a limited type.
					oRegLicData2.m_eLicenseType = (sLicensePackageType == StringTable.cp(1527537515)) ? ELicenseType.eProfessional : ELicenseType.eStandard;
					oRegLicData2.m_sEMailAddress = pDecryptedStrings[4];
					string sBuyerType = pDecryptedStrings[5];
					oRegLicData2.m_eBuyer = (sBuyerType == StringTable.cp(1527537515)) ? EBuyer.eCompany : EBuyer.ePrivatePerson;
					string sConfirmationString = pDecryptedStrings[6];
					oRegLicData2.m_bConfirmation = (sConfirmationString == StringTable.cp(1527537515));
					oRegLicData2.m_sCompany = pDecryptedStrings[7];
					oRegLicData2.m_sFullName = pDecryptedStrings[8];
					oRegLicData2.m_sAddress = pDecryptedStrings[9];
					oRegLicData2.m_sZip = pDecryptedStrings[10];
					oRegLicData2.m_sCity = pDecryptedStrings[11];
					oRegLicData2.m_sCountry = pDecryptedStrings[12];
					oRegLicData2.m_sNip = pDecryptedStrings[13];
					o_oRegLicData = oRegLicData2;
					bSuccess = true;
				}
				else
				{
					LogEx.Log(CryptMethod.ProtectLogText(string.Format("Invalid version of registration/license file version: '{0}' - exiting ReadRegistrationData function. Given file path:{1}", sVersion, i_sFilePath)));
				}
			}
			catch (Exception ex)
			{
				LogEx.Log(CryptMethod.ProtectLogText(string.Format("Exception occurs ReadAndDecryptFile for path:{1}. Exception string:{0}", ex.ToString(), i_sFilePath)));
				bSuccess = false;
			}
			return bSuccess;
		}
		/// <summary>
		/// Writes the version and thirteen fields, separated by '\n', in the order
		/// ReadAndDecryptFile reads them. The text is encrypted with the given private key and
		/// written to the folder under the file name. A null record, an unknown version, the eDemo
		/// type, a null encryption result or any exception gives false.
		/// </summary>
		private static bool CreateRegistrationFile(string i_sFileName, string i_sFolder, string i_sCryptPrivateKey, CRegLicData i_oRegLicData)
		{
			if (i_oRegLicData == null)
				return false;
			try
			{
				StringBuilder sbRegDataToEncrypt = new StringBuilder(8192);
				sbRegDataToEncrypt.Append(i_oRegLicData.m_sRegLicVersion);
				sbRegDataToEncrypt.Append('\n');
				// Only the known version is serialized; any other version is logged and nothing is
				// written.
				if (i_oRegLicData.m_sRegLicVersion == StringTable.cp(1527537515))
				{
					sbRegDataToEncrypt.Append(i_oRegLicData.m_sHardwareId);
					sbRegDataToEncrypt.Append('\n');
					sbRegDataToEncrypt.Append(i_oRegLicData.m_sLicenseId);
					sbRegDataToEncrypt.Append('\n');
					string sLicenseType = string.Empty;
					// eStandard is written as a second table string. eProfessional is written as
					// the version string, which the reader maps back to eProfessional. eDemo
					// aborts the write. Values with no case leave the field empty, which the
					// reader turns into eStandard.
					switch (i_oRegLicData.m_eLicenseType)
					{
						case ELicenseType.eDemo:
							LogEx.Log(CryptMethod.ProtectLogText(string.Format("Creating registration or license file failed because unknown license/package type found.")));
							return false;
						case ELicenseType.eStandard:
							sLicenseType = StringTable.cp(1527535418);
							break;
						case ELicenseType.eProfessional:
							sLicenseType = StringTable.cp(1527537515);
							break;
					}
					sbRegDataToEncrypt.Append(sLicenseType);
					sbRegDataToEncrypt.Append('\n');
					sbRegDataToEncrypt.Append(i_oRegLicData.m_sEMailAddress);
					sbRegDataToEncrypt.Append('\n');
					string sBuyerType = string.Empty;
					// A private person is written as the second table string; any other buyer is
					// written as the version string, which the reader maps to eCompany.
					switch (i_oRegLicData.m_eBuyer)
					{
						case EBuyer.ePrivatePerson:
							sBuyerType = StringTable.cp(1527535418);
							break;
						default:
							sBuyerType = StringTable.cp(1527537515);
							break;
					}
					sbRegDataToEncrypt.Append(sBuyerType);
					sbRegDataToEncrypt.Append('\n');
					// True is written as the version string, the only value the reader turns back
					// into true.
					sbRegDataToEncrypt.Append(i_oRegLicData.m_bConfirmation ? StringTable.cp(1527537515) : StringTable.cp(1527535418));
					sbRegDataToEncrypt.Append('\n');
					sbRegDataToEncrypt.Append(i_oRegLicData.m_sCompany);
					sbRegDataToEncrypt.Append('\n');
					sbRegDataToEncrypt.Append(i_oRegLicData.m_sFullName);
					sbRegDataToEncrypt.Append('\n');
					sbRegDataToEncrypt.Append(i_oRegLicData.m_sAddress);
					sbRegDataToEncrypt.Append('\n');
					sbRegDataToEncrypt.Append(i_oRegLicData.m_sZip);
					sbRegDataToEncrypt.Append('\n');
					sbRegDataToEncrypt.Append(i_oRegLicData.m_sCity);
					sbRegDataToEncrypt.Append('\n');
					sbRegDataToEncrypt.Append(i_oRegLicData.m_sCountry);
					sbRegDataToEncrypt.Append('\n');
					// No separator follows the last field, so splitting yields exactly fourteen
					// parts.
					sbRegDataToEncrypt.Append(i_oRegLicData.m_sNip);
				}
				else
				{
					LogEx.Log(CryptMethod.ProtectLogText(string.Format("Invalid version of registration/license file: '{0}' - exiting CreateRegistration function. Given file path:{1}, file name:{2}", i_oRegLicData.m_sRegLicVersion, i_sFolder, i_sFileName)));
					return false;
				}
				string sEncryptedString = CryptMethod.EncryptString(sbRegDataToEncrypt.ToString(), i_sCryptPrivateKey);
				if (sEncryptedString == null)
				{
					LogEx.Log(CryptMethod.ProtectLogText(string.Format("Null pointer occurs for encrypted string during encryption process - exiting CreateRegistration function. Given file path:{0}, file name:{1}", i_sFolder, i_sFileName)));
					return false;
				}
				// File.CreateText replaces any existing file with the same name.
				using (StreamWriter sw = File.CreateText(Path.Combine(i_sFolder, i_sFileName)))
				{
					sw.Write(sEncryptedString);
					sw.Close();
				}
				return true;
			}
			catch (Exception ex)
			{
				LogEx.Log(CryptMethod.ProtectLogText(string.Format("Exception occurs during registration or license file creation - exiting CreateRegistration function. Exception string:{0}, file path:{1}, file name:{2}", ex.ToString(), i_sFolder, i_sFileName)));
				return false;
			}
		}
		/// <summary>
		/// A demo license gives one formatted line. Standard and professional licenses give a
		/// heading line with the license id. Optional lines follow for the e-mail, the company and
		/// name, and the address parts; each line is added only when at least one of its parts is
		/// non-empty. Every part ends with a space, so those lines carry a trailing space. For
		/// example, a standard license with only an e-mail address gives the heading line, a
		/// newline, then the address. The limited types get no heading line.
		/// </summary>
		private static string GetRegistrationInfoString()
		{
			string sRegicstrationInfo = string.Empty;
			if (sp_eLicenseType == ELicenseType.eDemo)
			{
				sRegicstrationInfo = String.Format(StringTable.cp(1527536428), ResourceManagerEx.GetString("demo_1").ToLower());
			}
			else
			{
				StringBuilder sbRegInfo = new StringBuilder(1024);
				if (sp_eLicenseType == ELicenseType.eStandard)
				{
					sbRegInfo.AppendFormat(StringTable.cp(1527536398), 
						ResourceManagerEx.GetString("licvalidity_registered_to").ToLower(), 
						sp_sLicenseId,
						ResourceManagerEx.GetString("licvalidity_license_type_standard"));
				}
				else if (sp_eLicenseType == ELicenseType.eProfessional)
				{
					sbRegInfo.AppendFormat(StringTable.cp(1527536398), 
						ResourceManagerEx.GetString("licvalidity_registered_to").ToLower(), 
						sp_sLicenseId,
						ResourceManagerEx.GetString("licvalidity_license_type_professional"));
				}
				
				if (sp_sEMailAddress.Length > 0)
				{
					sbRegInfo.Append('\n');
					sbRegInfo.Append(sp_sEMailAddress);
				}
				if (sp_sCompany.Length > 0 || sp_sFullName.Length > 0)
				{
					sbRegInfo.Append('\n');
					if (sp_sCompany.Length > 0)
					{
						sbRegInfo.Append(sp_sCompany);
						sbRegInfo.Append(' ');
					}
					if (sp_sFullName.Length > 0)
					{
						sbRegInfo.Append(sp_sFullName);
						sbRegInfo.Append(' ');
					}
				}
				if (sp_sAddress.Length > 0 || sp_sZip.Length > 0 || sp_sCity.Length > 0 || sp_sCountry.Length > 0)
				{
					sbRegInfo.Append('\n');
					if (sp_sAddress.Length > 0)
					{
						sbRegInfo.Append(sp_sAddress);
						sbRegInfo.Append(' ');
					}
					if (sp_sZip.Length > 0)
					{
						sbRegInfo.Append(sp_sZip);
						sbRegInfo.Append(' ');
					}
					if (sp_sCity.Length > 0)
					{
						sbRegInfo.Append(sp_sCity);
						sbRegInfo.Append(' ');
					}
					if (sp_sCountry.Length > 0)
					{
						sbRegInfo.Append(sp_sCountry);
						sbRegInfo.Append(' ');
					}
				}
				sRegicstrationInfo = sbRegInfo.ToString();
			}
			return sRegicstrationInfo;
		}
		/// <summary>
		/// Rebuilds a fixed map from blocked license ids to paired ids on every call. A hit on the
		/// key returns true with the paired value. Several keys share the same value.
		/// Dictionary.Add throws on a duplicate key; if any step throws, an empty map is used and
		/// no id is reported as blocked.
		/// </summary>
		private static bool GetValidLicenseId(string setLicenseId, out string getValidLicenseId)
		{
			Dictionary<string, string> licenseIDCompatibilityMap = null;
			try
			{
				Dictionary<string, string> dtMap = new Dictionary<string, string>();
				dtMap.Add(StringTable.cp(1527536514), StringTable.cp(1527530609));
				dtMap.Add(StringTable.cp(1527530620), StringTable.cp(1527530603));
				dtMap.Add(StringTable.cp(1527530582), StringTable.cp(1527530565));
				dtMap.Add(StringTable.cp(1527530544), StringTable.cp(1527530559));
				dtMap.Add(StringTable.cp(1527530538), StringTable.cp(1527530521));
				dtMap.Add(StringTable.cp(1527530500), StringTable.cp(1527530739));
				dtMap.Add(StringTable.cp(1527530750), StringTable.cp(1527530733));
				dtMap.Add(StringTable.cp(1527530712), StringTable.cp(1527530733));
				dtMap.Add(StringTable.cp(1527530695), StringTable.cp(1527530733));
				dtMap.Add(StringTable.cp(1527530674), StringTable.cp(1527530657));
				dtMap.Add(StringTable.cp(1527530668), StringTable.cp(1527530651));
				dtMap.Add(StringTable.cp(1527530630), StringTable.cp(1527530869));
				dtMap.Add(StringTable.cp(1527530848), StringTable.cp(1527530863));
				dtMap.Add(StringTable.cp(1527530842), StringTable.cp(1527530825));
				dtMap.Add(StringTable.cp(1527530804), StringTable.cp(1527530787));
				dtMap.Add(StringTable.cp(1527530798), StringTable.cp(1527530781));
				dtMap.Add(StringTable.cp(1527530760), StringTable.cp(1527530781));
				dtMap.Add(StringTable.cp(1527530999), StringTable.cp(1527530978));
				dtMap.Add(StringTable.cp(1527530961), StringTable.cp(1527530972));
				dtMap.Add(StringTable.cp(1527530955), StringTable.cp(1527530972));
				dtMap.Add(StringTable.cp(1527530934), StringTable.cp(1527530917));
				dtMap.Add(StringTable.cp(1527530896), StringTable.cp(1527530911));
				dtMap.Add(StringTable.cp(1527530890), StringTable.cp(1527531129));
				dtMap.Add(StringTable.cp(1527531108), StringTable.cp(1527531091));
				dtMap.Add(StringTable.cp(1527531102), StringTable.cp(1527531085));
				dtMap.Add(StringTable.cp(1527531064), StringTable.cp(1527531047));
				dtMap.Add(StringTable.cp(1527531026), StringTable.cp(1527531009));
				dtMap.Add(StringTable.cp(1527531020), StringTable.cp(1527531259));
				dtMap.Add(StringTable.cp(1527531238), StringTable.cp(1527531221));
				dtMap.Add(StringTable.cp(1527531200), StringTable.cp(1527531215));
				dtMap.Add(StringTable.cp(1527531194), StringTable.cp(1527531177));
				dtMap.Add(StringTable.cp(1527531156), StringTable.cp(1527531139));
				dtMap.Add(StringTable.cp(1527531150), StringTable.cp(1527531389));
				dtMap.Add(StringTable.cp(1527531368), StringTable.cp(1527531351));
				dtMap.Add(StringTable.cp(1527531330), StringTable.cp(1527531313));
				dtMap.Add(StringTable.cp(1527531324), StringTable.cp(1527531307));
				dtMap.Add(StringTable.cp(1527531286), StringTable.cp(1527531269));
				dtMap.Add(StringTable.cp(1527531504), StringTable.cp(1527531519));
				dtMap.Add(StringTable.cp(1527531498), StringTable.cp(1527531519));
				dtMap.Add(StringTable.cp(1527531481), StringTable.cp(1527531460));
				dtMap.Add(StringTable.cp(1527531443), StringTable.cp(1527531454));
				dtMap.Add(StringTable.cp(1527531437), StringTable.cp(1527531416));
				dtMap.Add(StringTable.cp(1527531399), StringTable.cp(1527529586));
				dtMap.Add(StringTable.cp(1527529569), StringTable.cp(1527529586));
				dtMap.Add(StringTable.cp(1527529580), StringTable.cp(1527529563));
				dtMap.Add(StringTable.cp(1527529542), StringTable.cp(1527529525));
				dtMap.Add(StringTable.cp(1527529504), StringTable.cp(1527529519));
				dtMap.Add(StringTable.cp(1527529498), StringTable.cp(1527529481));
				dtMap.Add(StringTable.cp(1527529716), StringTable.cp(1527529699));
				dtMap.Add(StringTable.cp(1527529710), StringTable.cp(1527529693));
				dtMap.Add(StringTable.cp(1527529672), StringTable.cp(1527529655));
				dtMap.Add(StringTable.cp(1527529634), StringTable.cp(1527529617));
				dtMap.Add(StringTable.cp(1527529628), StringTable.cp(1527529611));
				dtMap.Add(StringTable.cp(1527529846), StringTable.cp(1527529829));
				dtMap.Add(StringTable.cp(1527529808), StringTable.cp(1527529823));
				dtMap.Add(StringTable.cp(1527529802), StringTable.cp(1527529785));
				dtMap.Add(StringTable.cp(1527529764), StringTable.cp(1527529747));
				dtMap.Add(StringTable.cp(1527529758), StringTable.cp(1527529741));
				dtMap.Add(StringTable.cp(1527529976), StringTable.cp(1527529959));
				dtMap.Add(StringTable.cp(1527529938), StringTable.cp(1527529921));
				dtMap.Add(StringTable.cp(1527529932), StringTable.cp(1527529915));
				dtMap.Add(StringTable.cp(1527529894), StringTable.cp(1527529877));
				dtMap.Add(StringTable.cp(1527529856), StringTable.cp(1527529871));
				dtMap.Add(StringTable.cp(1527530106), StringTable.cp(1527530089));
				dtMap.Add(StringTable.cp(1527530068), StringTable.cp(1527530051));
				dtMap.Add(StringTable.cp(1527530062), StringTable.cp(1527530045));
				dtMap.Add(StringTable.cp(1527530024), StringTable.cp(1527530007));
				dtMap.Add(StringTable.cp(1527529986), StringTable.cp(1527530225));
				dtMap.Add(StringTable.cp(1527530236), StringTable.cp(1527530219));
				dtMap.Add(StringTable.cp(1527530198), StringTable.cp(1527530181));
				dtMap.Add(StringTable.cp(1527530160), StringTable.cp(1527530175));
				dtMap.Add(StringTable.cp(1527530154), StringTable.cp(1527530137));
				dtMap.Add(StringTable.cp(1527530116), StringTable.cp(1527530355));
				dtMap.Add(StringTable.cp(1527530366), StringTable.cp(1527530349));
				dtMap.Add(StringTable.cp(1527530328), StringTable.cp(1527530311));
				dtMap.Add(StringTable.cp(1527530290), StringTable.cp(1527530311));
				dtMap.Add(StringTable.cp(1527530273), StringTable.cp(1527530311));
				dtMap.Add(StringTable.cp(1527530284), StringTable.cp(1527530311));
				dtMap.Add(StringTable.cp(1527530267), StringTable.cp(1527530246));
				dtMap.Add(StringTable.cp(1527530485), StringTable.cp(1527530464));
				dtMap.Add(StringTable.cp(1527530479), StringTable.cp(1527530458));
				dtMap.Add(StringTable.cp(1527530441), StringTable.cp(1527530420));
				dtMap.Add(StringTable.cp(1527530403), StringTable.cp(1527530414));
				dtMap.Add(StringTable.cp(1527530397), StringTable.cp(1527530376));
				dtMap.Add(StringTable.cp(1527532663), StringTable.cp(1527532642));
				dtMap.Add(StringTable.cp(1527532625), StringTable.cp(1527532636));
				dtMap.Add(StringTable.cp(1527532619), StringTable.cp(1527532598));
				dtMap.Add(StringTable.cp(1527532581), StringTable.cp(1527532560));
				dtMap.Add(StringTable.cp(1527532575), StringTable.cp(1527532554));
				dtMap.Add(StringTable.cp(1527532793), StringTable.cp(1527532772));
				dtMap.Add(StringTable.cp(1527532755), StringTable.cp(1527532766));
				dtMap.Add(StringTable.cp(1527532749), StringTable.cp(1527532728));
				dtMap.Add(StringTable.cp(1527532711), StringTable.cp(1527532690));
				dtMap.Add(StringTable.cp(1527532673), StringTable.cp(1527532684));
				dtMap.Add(StringTable.cp(1527532923), StringTable.cp(1527532902));
				dtMap.Add(StringTable.cp(1527532885), StringTable.cp(1527532864));
				dtMap.Add(StringTable.cp(1527532879), StringTable.cp(1527532858));
				dtMap.Add(StringTable.cp(1527532841), StringTable.cp(1527532820));
				dtMap.Add(StringTable.cp(1527532803), StringTable.cp(1527532814));
				dtMap.Add(StringTable.cp(1527533053), StringTable.cp(1527533032));
				dtMap.Add(StringTable.cp(1527533015), StringTable.cp(1527532994));
				dtMap.Add(StringTable.cp(1527532977), StringTable.cp(1527532988));
				dtMap.Add(StringTable.cp(1527532971), StringTable.cp(1527532950));
				dtMap.Add(StringTable.cp(1527532933), StringTable.cp(1527533168));
				dtMap.Add(StringTable.cp(1527533183), StringTable.cp(1527533162));
				dtMap.Add(StringTable.cp(1527533145), StringTable.cp(1527533124));
				dtMap.Add(StringTable.cp(1527533107), StringTable.cp(1527533118));
				dtMap.Add(StringTable.cp(1527533101), StringTable.cp(1527533080));
				dtMap.Add(StringTable.cp(1527533063), StringTable.cp(1527533298));
				dtMap.Add(StringTable.cp(1527533281), StringTable.cp(1527533292));
				dtMap.Add(StringTable.cp(1527533275), StringTable.cp(1527533254));
				dtMap.Add(StringTable.cp(1527533237), StringTable.cp(1527533216));
				dtMap.Add(StringTable.cp(1527533231), StringTable.cp(1527533210));
				dtMap.Add(StringTable.cp(1527533193), StringTable.cp(1527533428));
				dtMap.Add(StringTable.cp(1527533411), StringTable.cp(1527533422));

				// The map is assigned only after every Add succeeds, so a partly built map is
				// never searched.
				licenseIDCompatibilityMap = dtMap;
			}
			catch (Exception)
			{
				licenseIDCompatibilityMap = new Dictionary<string, string>();
			}
			if (licenseIDCompatibilityMap.TryGetValue(setLicenseId, out getValidLicenseId)) return true;
			return false;
		}
		#endregion
	}
}
