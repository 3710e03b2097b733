/*
 * Manages a camera's permanent hot-pixel map, which is kept in camera EEPROM as a 32-bit count
 * followed by that many 32-bit pixel indices. A recalculation stops imaging, switches the state to
 * Recalc and restarts imaging. The next frame passed to CalcHotPixels is then searched, the result
 * is written to EEPROM and kept in memory, and the state returns to Idle. Clearing overwrites the
 * stored map, and SetHandle must supply the device handle before any EEPROM read or write.
 */
using System;
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	/// <summary>
	/// Camera hot pixels for <see cref="ICamera2"/> (and <see cref="Camera"/>).
	/// </summary>
	public class CameraHotPixels : ICameraHotPixels
	{
		public CameraHotPixels (
			ITimingHelper timing,
			IArtemisDLL dll,
			ISmartToggle startStopImage
		)
		{
			this.timing = timing;
			this.dll = dll;
			this.startStopImage = startStopImage;
			this.hotPixelDetector = new PermanentHotPixelDetector ();
			this.hasHotPixels = new SmartHandler<Boolean> ();

			// Starts in NotConnected, and performing it runs OnReCalcHotPixels.
			this.reCalcHotPixels = new SmartStateAction<PermanentHotPixelCalcState>
			(
				PermanentHotPixelCalcState.NotConnected,
				this.OnReCalcHotPixels,
				PermanentHotPixelCalcState.Idle
			);

			// Cancelling is bound to the Recalc state of reCalcHotPixels and runs
			// OnCancelHotPixelCalc.
			this.cancelHotPixelCalc = new SmartStateActionListener<PermanentHotPixelCalcState>
			(
				reCalcHotPixels,
				this.OnCancelHotPixelCalc,
				PermanentHotPixelCalcState.Recalc
			);

			this.hotPixelCalcFinished = new SmartFunction<IPermanentHotPixelResults> ();
			this.hotPixelCalcEndTime = new SmartHandler<DateTime> (timing.GetTime ());

			// Mode All combines both reCalcHotPixels.CanPerform and hasHotPixels as the conditions
			// for clearing.
			this.clearHotPixels = new SmartActionPlus (
				SmartActionPlusMode.All,
				this.OnClearHotPixels,
				reCalcHotPixels.CanPerform, 
				hasHotPixels
			);
		}

		public void SetHandle (IntPtr handle)
		{
			this.handle = handle;
		}

		public IPermanentHotPixelList CalcHotPixels (IPixelList pixels, Int32 width, Int32 height)
		{
			// Outside Recalc the frame is ignored and the stored list, which may be null, is
			// returned unchanged.
			if (reCalcHotPixels.State.Value == PermanentHotPixelCalcState.Recalc) {
				// remeasure

				var calcResults = hotPixelDetector.FindHotPixels (-1, pixels, width, height);

				var hotPixelCount = calcResults.HotPixels.Count;
				// A map of 999 or more pixels is neither written nor adopted, so the previous list
				// stays. Listeners still receive the results, and the state still returns to Idle.
				if (hotPixelCount < 999) {


					var indexList = new SimpleArray<Int32> ();

					var hotPixelArray = new SimpleArray<byte> ();
					// Byte layout example: two hot pixels at indices 10 and 500 give 12 bytes, the
					// count 2 followed by 10 and 500, each as four BitConverter bytes.
					hotPixelArray.AddRange (BitConverter.GetBytes (hotPixelCount));

					foreach (var hotPixel in calcResults.HotPixels) {
						indexList.Add (hotPixel.PixelIndex, true);
						hotPixelArray.AddRange (BitConverter.GetBytes (hotPixel.PixelIndex));	
					}


					// The in-memory list is replaced only after the EEPROM write succeeds, so
					// memory and camera hold the same map.
					if (ArtemisDLLWrapper.InfinityWriteEEP (handle, hotPixelArray)) {
						// create
						hotPixels = new PermanentHotPixelList (indexList, width, height);
						hasHotPixels.Value = hotPixels.Pixels.Count > 0;
					}


				}

				// Listeners get the detector results before the state returns to Idle.
				hotPixelCalcFinished.FireUpdated (calcResults);
				reCalcHotPixels.SetState (PermanentHotPixelCalcState.Idle);
			}
			return hotPixels;
		}

		private void LoadPermanentHotPixels (Int32 iDevice, IntPtr handle, Int32 width, Int32 height)
		{
			hotPixels = null;

			string name;
			if (!dll.DeviceName (iDevice, out name)) {
				return;
			}

			if (name != "Infinity") {
				return;
			}

			// try read the EEP
			IArray<byte> eepRead;
			// Index i sits at byte offset (i + 1) * 4, behind the leading count.
			if (!ArtemisDLLWrapper.InfinityReadEEP (handle, out eepRead)) {
				return;
			}
			byte[] eep = eepRead.ToArray ();
			int num = BitConverter.ToInt32 (eep, 0); // number of hot pixels
			if (num <= 0 || num > 999) {
				return;
			}

			int imgSize = width * height;
			var list = new SimpleArray<Int32> ();
			for (int i = 0; i < num; i++) {
				Int32 indexValue = BitConverter.ToInt32 (eep, (i + 1) * 4); // pixel index
				// Indices outside width * height for the given frame size are skipped.
				if (indexValue >= 0 && indexValue < imgSize) {
					list.Add (indexValue, true);
				}
			}

			hotPixels = new PermanentHotPixelList (list, width, height);
			hasHotPixels.Value = hotPixels.Pixels.Count > 0;
		}

		private void OnClearHotPixels() {
			startStopImage.Off.Perform();
			hotPixels = null;
			hasHotPixels.Value = false;
			// Clear the pixel map stored in the EEPROM
			byte[] pixmap = new byte[4000];
			// Four 0xff bytes decode as an Int32 count of -1, which LoadPermanentHotPixels
			// rejects, so a map read back after clearing loads nothing.
			for (int i = 0; i < 4000; i++) {
				pixmap [i] = 0xff;
			}
			var wrapper = new RawArray<byte> (pixmap);
			ArtemisDLLWrapper.InfinityWriteEEP (handle, wrapper);
		}

		private void OnReCalcHotPixels()
		{
			// Imaging is stopped first so that the Recalc state and end time apply to the capture
			// started again by On.
			startStopImage.Off.Perform();
			reCalcHotPixels.SetState (PermanentHotPixelCalcState.Recalc);
			// Two minutes from now, so listeners can show when the measurement should finish.
			hotPixelCalcEndTime.Value = timing.GetTime ().AddMinutes (2.0);

			var exposure = new ExposureParams ();
			exposure.SetExposureTime (TimeSpan.FromMinutes (2));
			exposure.SetXBin (1);
			exposure.SetYBin (1);

			startStopImage.On.Perform();
		}

		private void OnCancelHotPixelCalc()
		{
			// Stops imaging and returns to Idle, so later frames passed to CalcHotPixels are not
			// measured.
			startStopImage.Off.Perform();
			reCalcHotPixels.SetState (PermanentHotPixelCalcState.Idle);
		}


		ITimingHelper timing;
		IArtemisDLL dll;
		IntPtr handle;
		ISmartToggle startStopImage;

		PermanentHotPixelDetector hotPixelDetector;
		PermanentHotPixelList hotPixels;

		SmartStateAction<PermanentHotPixelCalcState> reCalcHotPixels;
		SmartActionPlus clearHotPixels;
		SmartStateActionListener<PermanentHotPixelCalcState> cancelHotPixelCalc;
		SmartHandler<Boolean> hasHotPixels;
		SmartHandler<DateTime> hotPixelCalcEndTime;
		SmartFunction<IPermanentHotPixelResults> hotPixelCalcFinished;
	}
}
