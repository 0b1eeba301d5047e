using System.IO;
using MelmeNia.Components;
using Xunit;

namespace MelmeNia.Tests
{
	public class LicenceTests
	{
		private static string NewFolder()
		{
			string sFolder = Path.Combine(Path.GetTempPath(), "melmenia-licence-" + Path.GetRandomFileName());
			Directory.CreateDirectory(sFolder);
			return sFolder + Path.DirectorySeparatorChar;
		}

		[Fact]
		public void InitLicense_WithNoLicenceFile_LeavesDemoMode()
		{
			RegistrationManager.InitLicense(NewFolder());
			Assert.True(RegistrationManager.sp_bDemoMode);
			Assert.Equal(RegistrationManager.ELicenseType.eDemo, RegistrationManager.sp_eLicenseType);
		}

		[Fact]
		public void InitLicense_WithForgedLicenceFile_LeavesDemoMode()
		{
			string sFolder = NewFolder();
			// The licence file's own name, holding the plain fields instead of an encrypted text.
			File.WriteAllText(Path.Combine(sFolder, StringTable.cp(1527537437)),
				string.Join(StringTable.cp(1527537429), StringTable.cp(1527537515), HardwareManager.GetMacAddress(), "ID", StringTable.cp(1527537515),
					"a@b.c", "", "", "", "", "", "", "", "", ""));
			RegistrationManager.InitLicense(sFolder);
			Assert.True(RegistrationManager.sp_bDemoMode);
			Assert.Equal(string.Empty, RegistrationManager.sp_sLicenseId);
			// This runner is not one of the program's approved modules, so nothing is shown.
			Assert.Equal(string.Empty, RegistrationManager.GetRegistrationInfo());
		}
	}
}
