/*
 * Reads the one-byte rendering intent of an sRGB chunk.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PNGsRGB : PNGChunkBase, IPNGsRGB
    {
        #region IPNGsRGB Members

        /// <summary>
        /// An empty chunk or a CRC mismatch returns false without changing RenderingIntent or
        /// position; otherwise one byte is consumed.
        /// </summary>
        public bool ReadFrom(byte[] data, ref int position, int length)
        {
            if (length < 1)
            {
                return false;
            }

            if (!CheckCRC(data, position, length))
            {
                return false;
            }

            // Cast without a range check, so undefined byte values pass through as they are.
            RenderingIntent = (PNGsRGBRenderingIntent)(data[position++]);

            return true;
        }

        public int NmrDataBytes
        {
            get
            {
                return 1;
            }
        }

        public PNGsRGBRenderingIntent RenderingIntent
        {
            get;
            private set;
        }

        #endregion
    }
}
