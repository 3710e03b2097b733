/*
 * Records fast-mode camera frames to a temporary binary file and later turns that file into an AVI
 * movie on a background thread. StartStreaming opens the file and moves the state to Streaming,
 * and each AddImage appends the marker bytes plus one raw 16-bit frame. Reaching the frame limit,
 * or calling StopStreaming(true), runs Decode, which sets Decoding and signals the worker. The
 * worker reads the frames back, converts each with BitmapCreator, hands it to the IAVICreator,
 * then returns the state to Idle. The padlock object serialises the writer, the buffers and the
 * decode pass between camera callbacks and the worker.
 */
using System;
using System.IO;
using System.Threading;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	internal class FastModeTempAVIFileWriter : BaseListener, IFastModeTempFileWriter
	{
		private BinaryWriter writer;
		private string tempFile;
		private byte[] tempBytes;
		private ushort[] tempResult;
		private int nTempByte;
		private IAVICreator aviCreator = null;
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
		private string aviFilename;
		SmartHandler<ushort[]> decodedImage;

		public FastModeTempAVIFileWriter(ITimingHelper timing, string dataDir, IAVICreator aviCreator)
		{
			this.aviCreator = aviCreator;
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
			// Cancelling only sets a flag, which the decode loop and FindStartOfImage poll between
			// frames and bytes.
			CancelDecode = new SmartAction(() => { cancelDecode = true; });
			nTempImages = 0;
			nTempImagesMax = 0;
			streamProgress = new ThreadSafeProgress(timing);
			decodeProgress = new ThreadSafeProgress(timing);
			decodedImage = new SmartHandler<ushort[]>();
			isDecodeThreadFinished = false;
			// Auto-reset: each Set releases at most one pass, and several Sets made before the
			// worker waits collapse into one.
			decodeARE = new AutoResetEvent(false);
			decodeThread = new Thread(Thread_DecodeMain);
			decodeThread.Start();
		}

		protected override void DoShutdown()
		{
			base.DoShutdown();
			Tools.DeleteFile(tempFile);
			// The flag is set before the signal, so the worker wakes, sees the flag and exits
			// instead of decoding.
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
			aviFilename = System.IO.Path.Combine(filepath, filename + ".avi");
			// Closes any writer left open, without decoding.
			StopStreaming(false);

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
			// The unlocked check is a cheap early exit. The same test is repeated under the lock
			// because another thread may close the writer in between.
			if ((writer == null) || (state.Value != FastModeTempFileWriterState.Streaming))
			{
				return;
			}
			lock (padlock)
			{
				if ((writer == null) || (state.Value != FastModeTempFileWriterState.Streaming))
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
				// Each record is the marker followed by exactly nTempByte pixel bytes, which is
				// the layout the decode loop expects.
				writer.Write(imageHeader);
				writer.Write(tempBytes);
				if (++nTempImages >= nTempImagesMax)
				{
					streamProgress.Complete();
					// On reaching the limit the camera is told to stop and decoding is queued; the
					// worker then waits on padlock until this call returns.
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
					// When decoding was triggered from AddImage, the writer is still open here.
					// Closing it flushes the last frame and releases the file before it is
					// reopened for reading.
					if (writer != null)
					{
						writer.Close();
						writer = null;
					}
					using (var fileStream = new FileStream(tempFile, FileMode.Open))
					{
						using (var reader = new BinaryReader(fileStream))
						{
							try
							{
								var img = new BitmapCreator();
								aviCreator.Open(aviFilename, camera.Subframe.Width.Value.Value, camera.Subframe.Height.Value.Value, (uint)camera.FastModeFPS.Value);
								while (FindStartOfImage(reader, fileStream))
								{
									if (cancelDecode) break;
									// A frame is read only when a full nTempByte payload remains,
									// so a truncated last record is skipped.
									if (fileStream.Position <= fileStream.Length - nTempByte)
									{
										decodeProgress.UpdatePercent(fileStream.Position, fileStream.Length);
										using (var pSrc = new SafeBytePointer(reader.ReadBytes(nTempByte), 0))
										{
											using (var pDest = new SafeBytePointer(tempResult, 0))
											{
												MemoryHelper.Copy(pSrc, pDest, nTempByte);
											}
										}
										// Built as mono using the camera's current subframe size
										// and Bayer offsets.
										img.SetFrom(tempResult, ImageType.Mono, camera.Subframe.Width.Value.Value, camera.Subframe.Height.Value.Value, camera.BayerOffsetX.Value, camera.BayerOffsetY.Value);
										aviCreator.WriteFrame(img.Bytes);
									}
								}
							}
							catch (Exception e)
							{
								System.Diagnostics.Trace.TraceError(e.ToString());
							}
							finally
							{
								// Runs even after an exception, so the AVI is closed once Open has
								// been attempted.
								aviCreator.Close();
							}
						}
					}
					decodeProgress.Complete();
					state.Value = FastModeTempFileWriterState.Idle;
				}
			}
		}

		private void SetupArrays(int nPixel)
		{
			// Two bytes per pixel: 640 x 480 = 307200 pixels gives 614400 bytes.
			int n = 2 * nPixel;
			// The buffers are only replaced when the frame size changes, so the same frame size
			// reuses them.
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
				// i counts the marker bytes matched so far; a mismatch resets it and counts toward
				// the search limit.
				if (imageHeader[i] == reader.ReadByte())
				{
					i++;
				}
				else
				{
					// Gives up after more than four frames' worth of non-matching bytes, for
					// example 2457600 bytes for a 614400-byte frame.
					if (++nPass > 4 * nTempByte)
					{
						return false;
					}
					i = 0;
				}
				if (i == imageHeader.Length)
				{
					// On success the stream sits on the first byte after the marker, where the
					// pixel data starts.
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
