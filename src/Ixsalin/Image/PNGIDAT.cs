/*
 * Checks the CRC of an image data chunk and steps past it without decoding the compressed bytes.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PNGIDAT : PNGChunkBase, IPNGIDAT
    {
        #region IPNGIDAT Members

        /// <summary>
        /// On a CRC mismatch, position is left unchanged and false is returned.
        /// </summary>
        public bool ReadFrom(byte[] data, ref int position, int length)
        {
            if (!CheckCRC(data, position, length))
            {
                return false;
            }

            position += length;

            return true;
        }

        public int NmrDataBytes
        {
            get;
            private set;
        }

        #endregion
    }
}
