using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.Image.Mock;
using Xunit;

namespace Ixsalin.Image.Tests
{
    public class ImageFileTests
    {
        [Fact]
        public void FitsSavedByImageSaverReadsBackWithItsPixelsAndHeader()
        {
            var dir = TestFrames.TempDir();
            var timing = new TestTimingHelper();
            var mmfFactory = new IxsalinMemoryMappedFileFactory("ImageTests");
            var imageFilter = new ImageFilter(timing, new OSHelperImageStandard(), null, mmfFactory);
            var saver = new ImageSaver("ImageTests", dir, imageFilter, mmfFactory);
            try
            {
                var pixels = new ushort[TestFrames.Size * TestFrames.Size];
                for (var i = 0; i < pixels.Length; i++)
                {
                    pixels[i] = (ushort)((i * 997) % 65536);
                }
                var details = TestFrames.Details();
                imageFilter.Update(new MonoImage(details, new PixelList((ushort[])pixels.Clone(), TestFrames.Size, TestFrames.Size)));
                Assert.True(timing.CycleUntil(() => saver.Save.CanPerform.Value, 10000));

                var file = Path.Combine(dir, "saved.fit");
                saver.ShowDialog.Value = false;
                saver.FileName.Value = file;
                saver.Save.Perform();

                Assert.Equal(ImageSaveType.FIT, saver.FileType.Value);
                var bytes = File.ReadAllBytes(file);
                Assert.Equal(0, bytes.Length % 2880);
                Assert.Equal("SIMPLE  =                    T", Encoding.ASCII.GetString(bytes, 0, 30));
                Assert.True(FITSParser.GetImageDetails(file, out var read, out var readPixels, out var type));
                Assert.Equal(pixels, readPixels);
                Assert.Equal(ImageType.Mono, type);
                Assert.Equal(details.Width, read.Width);
                Assert.Equal(details.Height, read.Height);
                Assert.Equal(details.ExposureTime, read.ExposureTime);
                Assert.Equal(details.DateObs, read.DateObs.ToUniversalTime());
                Assert.Equal(details.XPixelMicrons, read.XPixelMicrons);
                Assert.Equal(details.Gain, read.Gain);
                Assert.Equal(details.Offset, read.Offset);
                Assert.Equal(details.Filter, read.Filter);
                Assert.Equal(details.SetTemp, read.SetTemp);
                Assert.Equal(details.CCDTemp, read.CCDTemp);

                // A colour image goes back to its Bayer mosaic and reads back with its colours.
                var colourDetails = new ImageDetails(details) { XBayerOffset = 1 };
                var plane = new Func<ushort, PixelList>(v => new PixelList(Enumerable.Repeat(v, pixels.Length).ToArray(), TestFrames.Size, TestFrames.Size));
                imageFilter.Update(new ColourImage(colourDetails, plane(1000), plane(2000), plane(3000)));
                Assert.True(timing.CycleUntil(() => imageFilter.PreFilterImage.PerformOnLatest(p => p.Image is IColourImage), 10000));
                var colourFile = Path.Combine(dir, "colour.fit");
                saver.FileName.Value = colourFile;
                saver.Save.Perform();
                var colour = (IColourImage)new FITSReader(HotPixelRemoversMono.None, Debayer.Standard).ReadImage(colourFile, ref readPixels);
                Assert.Equal(1, colour.Details.XBayerOffset);
                Assert.Equal(1000, colour.RedPixels[20, 20]);
                Assert.Equal(2000, colour.GreenPixels[20, 20]);
                Assert.Equal(3000, colour.BluePixels[20, 20]);
            }
            finally
            {
                imageFilter.Shutdown();
                saver.Shutdown();
                mmfFactory.Shutdown();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SerWriterWritesHeaderFramesAndTimestamps()
        {
            var dir = TestFrames.TempDir();
            var timing = new TestTimingHelper();
            var camera = new GuideCameraMock(timing, dir);
            camera.Connect();
            var writer = new FastModeSERFileWriter(timing);
            int width = camera.Subframe.Width.Value.Value, height = camera.Subframe.Height.Value.Value;
            var frames = new[] { new ushort[width * height], new ushort[width * height] };
            for (var i = 0; i < width * height; i++)
            {
                frames[0][i] = (ushort)(i % 4000);
                frames[1][i] = 7;
            }
            try
            {
                writer.StartStreaming(2, width * height, camera, dir, "frames");
                for (var k = 0; k < frames.Length; k++)
                {
                    var handle = GCHandle.Alloc(frames[k], GCHandleType.Pinned);
                    writer.AddImage(handle.AddrOfPinnedObject());
                    handle.Free();
                    var written = 50.0 * (k + 1);
                    Assert.True(timing.CycleUntil(() => writer.Progress.ProgressPercent.Value >= written, 10000));
                }

                var file = Path.Combine(dir, "frames.ser");
                var frameBytes = 2 * width * height;
                var expectedLength = 178 + 2 * frameBytes + 2 * 8;
                Assert.True(timing.CycleUntil(() => File.Exists(file) && new FileInfo(file).Length == expectedLength, 10000));

                var bytes = File.ReadAllBytes(file);
                Assert.Equal("LUCAM-RECORDER", Encoding.ASCII.GetString(bytes, 0, 14));
                Assert.Equal(0, BitConverter.ToInt32(bytes, 18)); // mono
                Assert.Equal(width, BitConverter.ToInt32(bytes, 26));
                Assert.Equal(height, BitConverter.ToInt32(bytes, 30));
                Assert.Equal(16, BitConverter.ToInt32(bytes, 34));
                Assert.Equal(2, BitConverter.ToInt32(bytes, 38));
                Assert.Equal(frames[0][1234], BitConverter.ToUInt16(bytes, 178 + 2 * 1234));
                Assert.Equal(frames[1][1234], BitConverter.ToUInt16(bytes, 178 + frameBytes + 2 * 1234));
                var first = DateTime.FromBinary(BitConverter.ToInt64(bytes, 178 + 2 * frameBytes));
                Assert.InRange((DateTime.UtcNow - first).TotalMinutes, 0, 1);

                // A shorter recording under the same name replaces the file whole.
                writer.StartStreaming(1, width * height, camera, dir, "frames");
                var again = GCHandle.Alloc(frames[1], GCHandleType.Pinned);
                writer.AddImage(again.AddrOfPinnedObject());
                again.Free();
                Assert.True(timing.CycleUntil(() => new FileInfo(file).Length == 178 + frameBytes + 8, 10000));
            }
            finally
            {
                writer.Shutdown();
                camera.Shutdown();
                Directory.Delete(dir, true);
            }
        }
    }
}
