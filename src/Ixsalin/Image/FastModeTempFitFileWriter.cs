/*
 * Records fast-mode camera frames to a temporary binary file, then writes each frame out as its
 * own FITS file on a background thread. Each record holds the marker bytes, a tab character, the
 * milliseconds since streaming started and the raw 16-bit pixels. StartStreaming, AddImage and
 * StopStreaming fill the file under padlock, and Decode switches the state to Decoding and wakes
 * the worker. The worker builds one FITS header from the camera's settings, reads the records back
 * and saves each with FITSParser before returning to Idle.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	internal class FastModeTempFITFileWriter : BaseListener, IFastModeTempFileWriter
	{
		private BinaryWriter writer;
		private string tempFile;
		private byte[] tempBytes;
		private ushort[] tempResult;
		private int nTempByte;
		private byte[] imageHeader;
		private object padlock;
		private ThreadSafeSmartHandler<FastModeTempFileWriterState> state;
		private int nTempImages;
		private int nTempImagesMax;
		private ThreadSafeProgress streamProgress;
		private ThreadSafeProgress decodeProgress;
		Thread decodeThread;
		AutoResetEvent decodeARE;
		private bool isDecodeThreadFinished;
		private bool cancelDecode;
		private ICamera2 camera;
		private string filepath;
		private string filename;
		/// <summary>
		/// Measures each frame's offset from the stream start; it is restarted in StartStreaming
		/// and reset in StopStreaming.
		/// </summary>
		private Stopwatch offsetSW;
		private FITSHeader fitsHeader;
		/// <summary>
		/// The wall-clock base to which each recorded offset is added.
		/// </summary>
		private DateTime start;
		SmartHandler<ushort[]> decodedImage;

		public FastModeTempFITFileWriter(ITimingHelper timing, string dataDir)
		{
			padlock = new object();
			// store magic bytes - useful in case we have to scan through the file
			var binTxt = "ImageStart";
			var n = binTxt.Length;
			imageHeader = new byte[n];
			for (var i = 0; i < n; i++)
			{
				imageHeader[i] = (byte)binTxt[i];
			}

			tempFile = Tools.CreateDirectoryForFile(Path.Combine(dataDir, "FastMode", "TempFile.bin"));
			state = new ThreadSafeSmartHandler<FastModeTempFileWriterState>(timing, FastModeTempFileWriterState.Idle);
			CancelDecode = new SmartAction(() => { cancelDecode = true; });
			nTempImages = 0;
			nTempImagesMax = 0;
			offsetSW = new Stopwatch();
			streamProgress = new ThreadSafeProgress(timing);
			decodeProgress = new ThreadSafeProgress(timing);
			decodedImage = new SmartHandler<ushort[]>();
			isDecodeThreadFinished = false;
			decodeARE = new AutoResetEvent(false);
			decodeThread = new Thread(Thread_DecodeMain);
			decodeThread.Start();
		}

		protected override void DoShutdown()
		{
			base.DoShutdown();
			Tools.DeleteFile(tempFile);
			// Setting the flag before the signal makes the worker exit rather than run another
			// pass.
			isDecodeThreadFinished = true;
			decodeARE.Set();
		}

		public void StartStreaming(int maxImages, int nPixel, ICamera2 camera, string filepath, string filename)
		{
			// Ignored while streaming or decoding, so a running capture or conversion is not
			// restarted.
			if (state.Value != FastModeTempFileWriterState.Idle)
			{
				return;
			}
			this.camera = camera;
			this.filepath = filepath;
			this.filename = filename;
			StopStreaming(false);
			// The stopwatch and start are taken together, so an offset of 0 maps to the stream
			// start.
			offsetSW.Restart();
			start = DateTime.Now;

			lock (padlock)
			{
				SetupArrays(nPixel);
				nTempImages = 0;
				nTempImagesMax = maxImages;
				streamProgress.Start(0);

				Tools.DeleteFile(tempFile);
				writer = new BinaryWriter(new FileStream(tempFile, FileMode.Create));
				state.Value = FastModeTempFileWriterState.Streaming;
			}
		}

		public void StopStreaming(bool decode)
		{
			lock (padlock)
			{
				if (writer == null)
				{
					return;
				}
				writer.Close();
				writer = null;
			}
			offsetSW.Reset();
			if (decode)
			{
				Decode();
			}
			else
			{
				state.Value = FastModeTempFileWriterState.Idle;
			}
		}

		public void AddImage(IntPtr imagePointer)
		{
			// A cheap unlocked exit; the writer is checked again under the lock because another
			// thread may have closed it.
			if ((writer == null) || (state.Value != FastModeTempFileWriterState.Streaming))
			{
				return;
			}
			lock (padlock)
			{
				if (writer == null)
				{
					return;
				}
				using (var pSrc = new SafeBytePointerIntPtr(imagePointer, 0))
				{
					using (var pDest = new SafeBytePointer(tempBytes, 0))
					{
						MemoryHelper.Copy(pSrc, pDest, nTempByte);
					}
				}
				writer.Write(imageHeader);
				// BinaryWriter writes this char as one byte in its default UTF-8 encoding and the
				// long as 8 bytes. The decode loop reads them back with ReadChar and ReadInt64 in
				// the same order.
				writer.Write('\t');
				writer.Write(offsetSW.ElapsedMilliseconds);
				writer.Write(tempBytes);
				if (++nTempImages >= nTempImagesMax)
				{
					streamProgress.Complete();
					// Stops the camera and queues decoding; the worker blocks on padlock until
					// this call returns.
					camera.StartStopImage.Off.Perform();
					Decode();
				}
				else
				{
					streamProgress.UpdatePercent(nTempImages, nTempImagesMax);
				}
			}
		}

		private void Decode()
		{
			// With no temp file, nothing is signalled and the state stays as it was.
			if (!File.Exists(tempFile))
			{
				return;
			}
			decodeProgress.Start(0);
			cancelDecode = false;
			state.Value = FastModeTempFileWriterState.Decoding;
			decodeARE.Set();
		}

		private void Thread_DecodeMain()
		{
			while (!isDecodeThreadFinished)
			{
				decodeARE.WaitOne();
				if (isDecodeThreadFinished)
				{
					return;
				}

				lock (padlock)
				{
					// Rechecked under the lock, so a stale signal does nothing.
					if (!File.Exists(tempFile) || state.Value != FastModeTempFileWriterState.Decoding)
					{
						continue;
					}
					// When decoding came from AddImage the writer is still open; closing it
					// flushes the data and frees the file for reading.
					if (writer != null)
					{
						writer.Close();
						writer = null;
					}
					// The camera settings are read when decoding starts, not when the frames were
					// captured.
					var imageDetails = new ImageDetails(camera.Subframe.X.Value.Value, camera.Subframe.Y.Value.Value, camera.Subframe.Width.Value.Value, camera.Subframe.Height.Value.Value, camera.XBin.Value.Value, camera.YBin.Value.Value, camera.PixelMicronsX.Value, camera.PixelMicronsY.Value, camera.ExposureTime.Value.Value, DateTime.Now, camera.BayerOffsetX.Value, camera.BayerOffsetY.Value, null, null, null, null, null);
					// Colour is passed only as whether the camera reports CameraColourType.Colour.
					fitsHeader = new FITSHeader(imageDetails, camera.ColourType.Value == CameraColourType.Colour);
					var nImage = 0;
					using (var fileStream = new FileStream(tempFile, FileMode.Open))
					{
						using (var reader = new BinaryReader(fileStream))
						{
							while (FindStartOfImage(reader, fileStream))
							{
								if (cancelDecode) break;
								// Reads the frame only when at least nTempByte bytes remain after
								// the marker.
								if (fileStream.Position <= fileStream.Length - nTempByte)
								{
									decodeProgress.UpdatePercent(fileStream.Position, fileStream.Length);
									reader.ReadChar();
									// Milliseconds since StartStreaming, as written by AddImage.
									var nTicks = reader.ReadInt64();
									using (var pSrc = new SafeBytePointer(reader.ReadBytes(nTempByte), 0))
									{
										using (var pDest = new SafeBytePointer(tempResult, 0))
										{
											MemoryHelper.Copy(pSrc, pDest, nTempByte);
										}
									}
									// The observation time is the stream start time plus the
									// frame's recorded offset, so the times between frames are
									// kept.
									fitsHeader.DateObs = start.AddMilliseconds(nTicks);
									// The frame index follows the name directly: the name
									// "capture" gives capture0.fit, capture1.fit and so on, in the
									// folder given to StartStreaming.
									FITSParser.SaveFitsFile(System.IO.Path.Combine(filepath, string.Format("{0}{1}.fit", filename, nImage)), fitsHeader, tempResult, false);
									nImage++;
								}
							}
						}
					}
					nImage = 0;
					decodeProgress.Complete();
					state.Value = FastModeTempFileWriterState.Idle;
				}
			}
		}

		private void SetupArrays(int nPixel)
		{
			// Two bytes per pixel: 640 x 480 = 307200 pixels gives 614400 bytes. The buffers are
			// replaced only when this size changes.
			int n = 2 * nPixel;
			if ((tempBytes != null) && (nTempByte == n))
			{
				return;
			}
			nTempByte = n;
			tempBytes = new byte[n];
			tempResult = new ushort[nPixel];
		}

		private bool FindStartOfImage(BinaryReader reader, FileStream stream)
		{
			// don't search to far through file while we wait
			var i = 0;
			var nPass = 0;
			while (stream.Position != stream.Length)
			{
				if (cancelDecode)
				{
					return false;
				}
				if (imageHeader[i] == reader.ReadByte())
				{
					i++;
				}
				else
				{
					// Gives up after more than four frames' worth of non-matching bytes.
					if (++nPass > 4 * nTempByte)
					{
						return false;
					}
					i = 0;
				}
				if (i == imageHeader.Length)
				{
					// On success the stream sits just past the marker, on the tab character.
					return true;
				}
			}
			return false;
		}

		public ISmartHandler<FastModeTempFileWriterState> State
		{
			get { return state; }
		}

		public ISmartAction CancelDecode { get; private set; }

		public IProgress StreamProgress { get { return streamProgress; } }
		public IProgress DecodeProgress { get { return decodeProgress; } }
	}
}
