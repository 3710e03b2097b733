/*
 * Reads the physical pixel dimensions chunk: horizontal and vertical pixels per unit as big-endian
 * unsigned values, then one unit byte.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PNGpHYs : PNGChunkBase, IPNGpHYs
    {
        #region IPNGpHYs Members

        /// <summary>
        /// Needs nine data bytes and a matching CRC. On success position moves forward nine bytes;
        /// on failure nothing changes.
        /// </summary>
        public bool ReadFrom(byte[] data, ref int position, int length)
        {
            if (length < 9)
            {
                return false;
            }

            if (!CheckCRC(data, position, length))
            {
                return false;
            }

            PixelsPerUnitX = BytesHelper.GetUInt32MSB(ref position, data);
            PixelsPerUnitY = BytesHelper.GetUInt32MSB(ref position, data);

            // The byte is cast straight to the enum, so values outside its defined members are
            // kept as they are.
            UnitSpecifier = (PNGpHYsUnitSpecifier)(data[position++]);

            return true;
        }

        public int NmrDataBytes
        {
            get
            {
                return 9;
            }
        }

        public uint PixelsPerUnitX
        {
            get;
            private set;
        }

        public uint PixelsPerUnitY
        {
            get;
            private set;
        }

        public PNGpHYsUnitSpecifier UnitSpecifier
        {
            get;
            private set;
        }

        #endregion
    }
}
