/*
 * Reads a whole PNG file into memory and walks its chunks. IHDR, sRGB, gAMA, pHYs and IDAT chunks
 * are handed to per-chunk reader objects, and any other chunk is skipped. All readers share one
 * byte array and one running index, which they move forward as they consume chunk data. The loop
 * then steps over the four CRC bytes. Only the IHDR results are exposed afterwards.
 */
using Ixsalin.Core;
using System.IO;
namespace Ixsalin.Image
{
    public class PNG : IPNG
    {
        PNGIHDR ihdr;
        PNGsRGB sRGB;
        PNGgAMA gAMA;
        PNGpHYs pHYs;
        PNGIDAT idat;

        public PNG()
        {
            this.ihdr = new PNGIHDR();
            this.sRGB = new PNGsRGB();
            this.gAMA = new PNGgAMA();
            this.pHYs = new PNGpHYs();
            this.idat = new PNGIDAT();
        }

        /// <summary>
        /// Returns false for a file under eight bytes, a wrong signature, or a chunk whose header
        /// or declared length runs past the end of the file; otherwise it returns true once the
        /// index reaches the end.
        /// </summary>
        public bool ReadFromFile(string file)
        {
            byte[] data = null;
            int fileLength = 0;

            using (StreamReader re = new StreamReader(file))
            {
                fileLength = (int)(re.BaseStream.Length);
                data = new byte[fileLength];
                re.BaseStream.Read(data, 0, fileLength);
            }

            if (data == null || fileLength < 8)
            {
                return false;
            }
            
            // Check header (8 bytes)
            if (data[0] != (byte)137)
            {
                return false;
            }
            if (data[1] != (byte)80)
            {
                return false;
            }
            if (data[2] != (byte)78)
            {
                return false;
            }
            if (data[3] != (byte)71)
            {
                return false;
            }
            if (data[4] != (byte)13)
            {
                return false;
            }
            if (data[5] != (byte)10)
            {
                return false;
            }
            if (data[6] != (byte)26)
            {
                return false;
            }
            if (data[7] != (byte)10)
            {
                return false;
            }
            
            // i starts just after the signature. The chunk handlers move i forward past the data
            // they consume, and the i += 4 then steps over that chunk's CRC.
            for (int i = 8; i < fileLength; i += 4)
            {
                // A chunk header needs eight bytes, four for the length and four for the type;
                // fewer remaining bytes means the file is truncated.
                if (i > fileLength - 8)
                {
                    return false;
                }

                int length;
                // Reads the big-endian length and advances i by four, so i now points at the type
                // field.
                length = (int)(BytesHelper.GetUInt32MSB(ref i, data));

                // Chunk data and its CRC must lie inside the file.
                if (length < 0 || length > fileLength - (i + 4) - 4)
                {
                    // Example: in a 100-byte file, reading the length at 8 leaves i at 12, so the
                    // data starts at 16 and the length may be at most 100 - 16 - 4 = 80. A length
                    // above int.MaxValue turns negative in the cast and is caught by the first
                    // test.
                    return false;
                }

                // The four type bytes are read as single characters. Afterwards i sits on the
                // first data byte, which is the position the chunk readers take as their start.
                var sb = new System.Text.StringBuilder();

                sb.Append((char)(data[i++]));
                sb.Append((char)(data[i++]));
                sb.Append((char)(data[i++]));
                sb.Append((char)(data[i++]));

                string type = sb.ToString();

                switch (type)
                {
                    case "IHDR":
                        {
                            this.ihdr.ReadFrom(data, ref i, length);
                            break;
                        }
                    case "sRGB":
                        {
                            this.sRGB.ReadFrom(data, ref i, length);
                            break;
                        }
                    case "gAMA":
                        {
                            this.gAMA.ReadFrom(data, ref i, length);
                            break;
                        }
                    case "pHYs":
                        {
                            this.pHYs.ReadFrom(data, ref i, length);
                            break;
                        }
                    case "IDAT":
                        {
                            this.idat.ReadFrom(data, ref i, length);
                            break;
                        }
                    default:
                        {
                            // Unknown chunk types are skipped by their declared length.
                            i = i + length;
                            break;
                        }
                }
            }

            return true;
        }

        #region IPNG members
        
        public IPNGIHDR IHDR
        {
            get
            {
                return ihdr;
            }
        }

        #endregion
    }
}
