/*
 * Decrypts bytes with RSA using OAEP padding and converts the result to a string with
 * Tools.BytesToString; the XML constructor imports a key that replaces the newly generated default
 * one.
 */
using System.Security.Cryptography;

namespace Ixsalin.Core
{
	public class IxsalinRSADecoder : IIxsalinRSADecoder
	{
		private RSACryptoServiceProvider rsa;
		public IxsalinRSADecoder()
		{
			rsa = new RSACryptoServiceProvider();
		}
		public IxsalinRSADecoder(string xmlString)
			:
			this()
		{
			rsa.FromXmlString(xmlString);
		}
		public string Decode(byte[] bytes)
		{
			return Tools.BytesToString(rsa.Decrypt(bytes, true));
		}
	}


}
