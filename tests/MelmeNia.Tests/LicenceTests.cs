using System.IO;
using MelmeNia.Components;
using Xunit;

namespace MelmeNia.Tests
{
	public class LicenceTests
	{
		[Fact]
		public void InitLicense_WithNoLicenceFile_LeavesDemoMode()
		{
			string sFolder = Path.Combine(Path.GetTempPath(), "melmenia-licence-" + Path.GetRandomFileName());
			Directory.CreateDirectory(sFolder);
			RegistrationManager.InitLicense(sFolder + Path.DirectorySeparatorChar);
			Assert.True(RegistrationManager.sp_bDemoMode);
			Assert.Equal(RegistrationManager.ELicenseType.eDemo, RegistrationManager.sp_eLicenseType);
		}
	}
}
