/*
 * Encrypts text and returns the ciphertext as a hex string.
 */
namespace Ixsalin.Core
{
	public static class IIxsalinRSAEncoderExtender
	{
		public static string EncodeHex(this IIxsalinRSAEncoder rsa, string text)
		{
			return Tools.BytesToHexString(rsa.Encode(text));
		}
	}
}
