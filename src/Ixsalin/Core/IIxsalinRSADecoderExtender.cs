/*
 * Adds string overloads to RSA decoding: Decode converts the text with Tools.StringToBytes, and
 * DecodeHex parses hex first.
 */
namespace Ixsalin.Core
{
	public static class IIxsalinRSADecoderExtender
	{
		public static string Decode(this IIxsalinRSADecoder rsa, string text)
		{
			return rsa.Decode(Tools.StringToBytes(text));
		}

		public static string DecodeHex(this IIxsalinRSADecoder rsa, string hexText)
		{
			var bytes = Tools.HexStringToBytes(hexText);
			return rsa.Decode(bytes);
		}
	}
}
