using System.Security.Cryptography;
using System.Text;


public static class Hasher {

	/// <summary>
	/// SHA-256 of the UTF-8 text, as lowercase hex.
	/// </summary>
	public static string HashBySHA256(string input) {
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(input));
		StringBuilder sb = new StringBuilder();
		foreach(byte b in hash) {
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}
}
