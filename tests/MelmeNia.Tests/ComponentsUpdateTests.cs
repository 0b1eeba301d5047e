using MelmeNia.Components;
using Xunit;

namespace MelmeNia.Tests
{
	public class ComponentsUpdateTests
	{
		// The reply holds each value between two copies of its marker, split off by a separator.
		private static string Var(int i_nMarkerId, string i_sValue)
		{
			string sSeparator = StringTable.cp(1527533633);
			return StringTable.cp(i_nMarkerId) + sSeparator + i_sValue + sSeparator + StringTable.cp(i_nMarkerId);
		}

		[Fact]
		public void UpdateReply_GivesNewVersionAndLicenceState()
		{
			string sReply = "<html>" + Var(1527535409, "2.1.0") + " " + Var(1527535451, "LIC-OLD") + " " + Var(1527535428, "LIC-NEW") + "</html>";

			Assert.True(CheckForUpdates.IsNewVersionAvailable(sReply, out string sVersion));
			Assert.Equal("2.1.0", sVersion);
			Assert.True(CheckForUpdates.IsLicenseExpired(sReply, out string sExpired));
			Assert.Equal("LIC-OLD", sExpired);
			Assert.True(CheckForUpdates.IsLicenseBlocked(sReply, out string sBlocked));
			Assert.Equal("LIC-NEW", sBlocked);
		}

		[Fact]
		public void UpdateReply_WithoutValidMarkers_ReportsNothing()
		{
			// The running version itself, an empty value, a marker given once, no reply at all.
			Assert.False(CheckForUpdates.IsNewVersionAvailable(Var(1527535409, StringTable.cp(1527534741)), out _));
			Assert.False(CheckForUpdates.IsLicenseExpired(Var(1527535451, ""), out _));
			Assert.False(CheckForUpdates.IsLicenseBlocked(StringTable.cp(1527535428) + StringTable.cp(1527533633) + "x", out _));
			Assert.False(CheckForUpdates.IsNewVersionAvailable(null, out _));
		}
	}
}
