using System;
using System.Text;


public static class StringUtil {

	public static string EncodeTo64(string toEncode) {
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(toEncode));
	}

	/// <summary>
	/// Text that is not base64 gives an empty string.
	/// </summary>
	public static string DecodeFrom64(string encodedData) {
		try {
			return Encoding.UTF8.GetString(Convert.FromBase64String(encodedData));
		} catch(FormatException) {
			return string.Empty;
		}
	}
}
