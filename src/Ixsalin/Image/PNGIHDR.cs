/*
 * Reads the header chunk of a PNG: width and height as big-endian 32-bit values, then five single
 * bytes for bit depth, colour type, compression, filter and interlace methods. All fields start at
 * zero and keep their earlier values when a chunk is rejected.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PNGIHDR : PNGChunkBase, IPNGIHDR
    {
        public PNGIHDR()
        {
            Width = 0;
            Height = 0;
            BitDepth = 0;
            ColourType = 0;
            CompressionMethod = 0;
            FilterMethod = 0;
            InterlaceMethod = 0;
        }

        /// <summary>
        /// Requires at least 13 data bytes and a matching CRC before touching any field. On
        /// success, position ends 13 bytes past where it started.
        /// </summary>
        public bool ReadFrom(byte[] data, ref int position, int length)
        {
            if (length < 13)
            {
                return false;
            }

            if (!CheckCRC(data, position, length))
            {
                return false;
            }

            // Width and height go through an int cast, so stored values above int.MaxValue come
            // out negative.
            Width = (int)(BytesHelper.GetUInt32MSB(ref position, data));
            Height = (int)(BytesHelper.GetUInt32MSB(ref position, data));
            BitDepth = data[position++];
            ColourType = data[position++];
            CompressionMethod = data[position++];
            FilterMethod = data[position++];
            InterlaceMethod = data[position++];

            return true;
        }

        #region IPNGIHDR Members

        /// <summary>
        /// Four bytes each for width and height, plus five single bytes.
        /// </summary>
        public int NmrDataBytes
        {
            get
            {
                return 13;
            }
        }

        public int Width
        {
            get;
            set;
        }

        public int Height
        {
            get;
            set;
        }

        public byte BitDepth
        {
            get;
            set;
        }

        public byte ColourType
        {
            get;
            set;
        }

        public byte CompressionMethod
        {
            get;
            set;
        }

        public byte FilterMethod
        {
            get;
            set;
        }

        public byte InterlaceMethod
        {
            get;
            set;
        }

        #endregion
    }
}
