using System.Security.Cryptography;
using System.Text;

namespace MelmeNia.Data {
	public static class SecurityEx {
		/// <summary>
		/// MD5 of the UTF-8 bytes of the text, as 32 lower-case hex digits.
		/// </summary>
		public static string GetMD5Hash(string i_sText) {
			using (MD5 oMD5 = MD5.Create()) {
				byte[] arrHash = oMD5.ComputeHash(Encoding.UTF8.GetBytes(i_sText ?? string.Empty));
				StringBuilder sbHash = new StringBuilder(arrHash.Length * 2);
				foreach (byte b in arrHash) { sbHash.Append(b.ToString("x2")); }
				return sbHash.ToString();
			}
		}
	}
}
