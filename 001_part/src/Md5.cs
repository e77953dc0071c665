using System.Security.Cryptography;
using System.Text;

public static class Md5 {
	/// <summary>
	/// Lower-case hex md5 of the UTF-8 bytes of the string.
	/// </summary>
	public static string Md5Sum(string strToEncrypt) {
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
		StringBuilder hashString = new StringBuilder();
		foreach (byte b in hash)
			hashString.Append(b.ToString("x2"));
		return hashString.ToString();
	}
}
