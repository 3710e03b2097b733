/*
 * Writes a SER video file in three steps that must run in order: Open writes the fixed header and
 * starts a stopwatch, WriteFrame appends each frame's 16-bit pixels and records its elapsed time,
 * and Close fixes the frame count if fewer frames arrived and appends one timestamp per written
 * frame. Open creates a new file and a new offset list each time, so one instance can record run
 * after run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class SERCreator
    {
        /// <summary>
        /// The trailing numbers are byte offsets in the header, which is 178 bytes long (14 + 7 × 4
        /// + 3 × 40 + 2 × 8); frame data starts right after it.
        /// </summary>
        private byte[] id;                      // 0
        private int luid;                       // 14
        private int colourid;                   // 18
        private int littleEndian;               // 22
        private int width;                      // 26
        private int height;                     // 30
        private int pixelDepthPerPlane;         // 34
        private int frameCount;                 // 38
        private byte[] observer;                // 42
        private byte[] instrument;              // 82
        private byte[] telescope;               // 122
        private long dateTime;                  // 162
        private long dateTimeUTC;               // 170
        private BinaryWriter writer;

        private int maxNumImages;
        private DateTime start;
        private System.Diagnostics.Stopwatch sw;
        private List<long> offsets;

        private byte[] tempBytes;
        private ushort[] tempResult;
        private int nTempByte;
        private int maxTempBytes;

        public SERCreator()
        {
            id = Encoding.ASCII.GetBytes("LUCAM-RECORDER");
            luid = 0;
            littleEndian = 0;
            // Matches the two bytes per pixel that WriteFrame writes for each frame.
            pixelDepthPerPlane = 16;
        }

        public void Open(string fileName, int width, int height, ICamera2 camera, int maxNumImages)
        {
            // FileMode.Create overwrites any existing file with the same name.
            writer = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write));
            this.maxNumImages = maxNumImages;
            this.offsets = new List<long>();

            colourid = (camera.ColourType.Value == CameraColourType.Colour) 
                ? 8 
                : 0;
                
            this.width = width;
            this.height = height;
            frameCount = maxNumImages;
            
            // Each character is cast to one byte, and short names are padded with zeros to 40
            // bytes. For example, a 6-character name gives 6 bytes and 34 zeros.
            List<byte> observerBytes = new List<byte>();
            foreach (char c in System.Environment.UserName)
                observerBytes.Add((byte)c);
            for (int i = observerBytes.Count; i < 40; ++i)
                observerBytes.Add(0);
            observer = observerBytes.ToArray();

            List<byte> instrumentBytes = new List<byte>();
            foreach (char c in camera.Name.Value)
                instrumentBytes.Add((byte)c);
            for (int i = instrumentBytes.Count; i < 40; ++i)
                instrumentBytes.Add(0);
            instrument = instrumentBytes.ToArray();

            telescope = new byte[40];
            // The mask clears the top four bits of ToBinary's value, which include the bits where
            // it stores the DateTime kind.
            dateTime = DateTime.Now.ToBinary() & 0x0FFFFFFFFFFFFFFF;

            // Kept for Close, which adds each frame's stopwatch offset to this time to build the
            // trailer timestamps.
            start = DateTime.UtcNow;
            dateTimeUTC = start.ToBinary() & 0x0FFFFFFFFFFFFFFF;

            sw = System.Diagnostics.Stopwatch.StartNew();
            WriteHeader();
            // For example, 640 × 480 gives 614400 bytes per frame, the amount WriteFrame writes
            // for each frame.
            SetupArrays(width * height);
        }

        private void WriteHeader()
        {
            writer.Write(id);               // 14 bytes
            writer.Write(luid);             // 4 bytes
            writer.Write(colourid);         // 4 bytes
            writer.Write(littleEndian);     // 4 bytes
            writer.Write(width);            // 4 bytes
            writer.Write(height);           // 4 bytes
            writer.Write(pixelDepthPerPlane);   // 4 bytes
            writer.Write(frameCount);       // 4 bytes
            writer.Write(observer);         // 40 bytes
            writer.Write(instrument);       // 40 bytes
            writer.Write(telescope);        // 40 bytes
            writer.Write(dateTime);         // 8 bytes
            writer.Write(dateTimeUTC);      // 8 bytes
        }

        private void SetupArrays(int nPixel)
        {
            int nByte = 2 * nPixel;
            nTempByte = nByte;
            if (tempBytes != null && maxTempBytes >= nByte)
                return;

            maxTempBytes = nByte;
            tempBytes = new byte[nByte];
            tempResult = new ushort[nPixel];
        }

        /// <summary>
        /// False when the write fails; the frame then has no time in the trailer and the caller
        /// does not count it.
        /// </summary>
        public bool WriteFrame(ushort[] img)
        {
            // The time is read before the copy and the write, so it marks when the frame was
            // handed over.
            long offset = sw.ElapsedMilliseconds;

            // use proper memory copy rather than Marshal copy because it is much quicker
            using (IBytePointer source = new SafeBytePointer(img))
            using (IBytePointer dest = new SafeBytePointer(tempBytes))
                MemoryHelper.Copy(source, dest, nTempByte);

            try
            {
                // Only nTempByte bytes are written, because tempBytes may be left larger by an
                // earlier, bigger frame.
                writer.Write(tempBytes, 0, nTempByte);
                // The offset is recorded only after a successful write, so the trailer has exactly
                // one timestamp per frame in the file.
                offsets.Add(offset);
                return true;
            }
            catch (ObjectDisposedException x)
            {
                DebugReporter.WriteMessage("Tried to write to SER file when it was already closed\n" + x);
            }
            catch (Exception x)
            {
                DebugReporter.WriteMessage("Exception whilst writing to SER file\n" + x);
            }
            return false;
        }

        /// <summary>
        /// For example, with maxNumImages 100 and 40 frames written, bytes 38 to 41 become 40, the
        /// writer seeks back to the end, and 40 eight-byte timestamps are appended.
        /// </summary>
        public void Close(int framesWritten)
        {
            sw.Reset();
            try
            {
                if (framesWritten < maxNumImages)
                {
                    writer.Seek(38, SeekOrigin.Begin);
                    writer.Write(framesWritten);
                    writer.Seek(0, SeekOrigin.End);
                }

                foreach (long l in offsets)
                    writer.Write(start.AddMilliseconds(l).ToBinary() & 0x0FFFFFFFFFFFFFFF);
            }
            catch (ObjectDisposedException x)
            {
                DebugReporter.WriteMessage("Tried to close SER file when it was already closed\n" + x);
            }
            catch (Exception x)
            {
                DebugReporter.WriteMessage("IOException whilst closing SER file\n" + x);
            }
            // This sits outside the try so the stream is closed even when fixing the header or
            // writing the trailer fails.
            writer.Close();
        }
    }
}
