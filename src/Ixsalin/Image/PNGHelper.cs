/*
 * A static helper that parses a PNG file with the PNG chunk reader and returns null.
 */
using Ixsalin.Core;
namespace Ixsalin.Image
{
    public class PNGHelper
    {
        public static byte[] CreateMonoPNG(IPixelList pixels)
        {
            PNG png = new PNG();

            png.ReadFromFile(@"C:\Ixsalin\Images\IxsalinHorizonASCOM.png");


            return null;
        }
    }
}
