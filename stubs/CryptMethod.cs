// Stand-in for the licence cryptography (CryptMethod). It refuses: no licence or registration file
// can be read or made with it, so the licence check stays in force and the program runs in demo mode.
namespace MelmeNia.Components
{
	public static class CryptMethod
	{
		/// <summary>Always fails (null): no licence text is ever decrypted.</summary>
		public static string DecryptString(string cipherText, string publicKey) { return null; }

		/// <summary>Always fails (null): no registration or licence file is ever encrypted.</summary>
		public static string EncryptString(string plainText, string privateKey) { return null; }

		/// <summary>Decodes nothing: returns an empty text.</summary>
		public static string DecodeValue(string value) { return string.Empty; }

		/// <summary>Returns the format text as it is.</summary>
		public static string DecodeFormat(string format) { return format; }

		/// <summary>Returns the log text as it is.</summary>
		public static string ProtectLogText(string text) { return text; }
	}
}
