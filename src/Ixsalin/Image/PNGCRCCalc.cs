/*
 * Computes the CRC-32 used in PNG chunks. A 256-entry table is built once by the static
 * constructor from the reflected polynomial 0xEDB88320.
 */
namespace Ixsalin.Image
{
    public class PNGCRCCalc
    {
        static uint[] crcTable;

        static PNGCRCCalc()
        {
            crcTable = new uint[256];

            for (int a = 0; a < 256; a++)
            {
                uint b = (uint)a;

                for (int i = 0; i < 8; i++)
                {
                    if ((b & 0x1) == 1)
                    {
                        b = 0xedb88320 ^ (b >> 1);
                    }
                    else
                    {
                        b = b >> 1;
                    }
                }
                crcTable[a] = b;
            }
        }

        /// <summary>
        /// Starts from all ones, folds in one byte per table lookup and inverts the result at the
        /// end; it reads data[position] through data[position + nByte - 1].
        /// </summary>
        public static uint CalcCRC(byte[] data, int position, int nByte)
        {
            uint c = 0xffffffff;

            for (int a = 0; a < nByte; a++)
            {
                c = crcTable[(c ^ data[position + a]) & 0xff] ^ (c >> 8);
            }
            return c ^ 0xffffffff;
        }
    }
}
