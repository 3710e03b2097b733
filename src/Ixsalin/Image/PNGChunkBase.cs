/*
 * Base class for PNG chunk readers, supplying a CRC check over a chunk's type and data bytes.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PNGChunkBase
    {
        protected PNGChunkBase()
        {

        }

        /// <summary>
        /// position is the first data byte. The CRC covers the four type bytes before it plus the
        /// data, and is compared with the big-endian value stored right after the data.
        /// </summary>
        protected bool CheckCRC(byte[] data, int position, int length)
        {
            uint crcCalc = PNGCRCCalc.CalcCRC(data, position - 4, 4 + length);
            uint crcActual = BytesHelper.GetUInt32MSB(position + length, data);

            return (crcCalc == crcActual);
        }

    }
}
