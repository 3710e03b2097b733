/*
 * Converts a string with Tools.StringToBytes and encrypts it with RSA using OAEP padding; the XML
 * constructor imports a key that replaces the newly generated default one.
 */
using System.Security.Cryptography;

namespace Ixsalin.Core
{
	public class IxsalinRSAEncoder : IIxsalinRSAEncoder
	{
		private RSACryptoServiceProvider rsa;
		public IxsalinRSAEncoder()
		{
			rsa = new RSACryptoServiceProvider();
		}
		public IxsalinRSAEncoder(string xmlString)
			:
			this()
		{
			rsa.FromXmlString(xmlString);
		}
		public byte[] Encode(string text)
		{
			return rsa.Encrypt(Tools.StringToBytes(text), true);
		}
	}
}
