/*
 * Reads the gamma chunk and keeps its four-byte big-endian value as an unconverted unsigned
 * integer.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PNGgAMA : PNGChunkBase, IPNGgAMA
    {
        #region IPNGgAMA Members

        /// <summary>
        /// Rejects chunks shorter than four bytes or with a bad CRC, leaving Gamma and position
        /// unchanged; otherwise position moves forward four bytes.
        /// </summary>
        public bool ReadFrom(byte[] data, ref int position, int length)
        {
            if (length < 4)
            {
                return false;
            }

            if (!CheckCRC(data, position, length))
            {
                return false;
            }

            Gamma = BytesHelper.GetUInt32MSB(ref position, data);

            return true;
        }

        public int NmrDataBytes
        {
            get
            {
                return 1;
            }
        }

        public uint Gamma
        {
            get;
            private set;
        }

        #endregion
    }
}
