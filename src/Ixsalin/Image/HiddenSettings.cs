/*
 * Persisted set of hidden options. Four display flags are owned here and start false. The rest are
 * the live handlers of the demo camera, the camera and the auto-saver, so reading or setting them
 * here acts on those objects directly. HiddenSettings.txt in the given directory is registered as
 * the save file.
 */
using Ixsalin.Core;
using System.IO;
using System.Reflection;

namespace Ixsalin.Image
{
	[Obfuscation(Feature = "renaming", Exclude = true)]
	public class HiddenSettings: BaseSimpleUpdatable, IHiddenSettings
	{
		#region constructors

		public HiddenSettings(string settingsDir, ICamera2 camera, IDemoCam2 demoCam, IAutoSaverEditor autoSaver)
		{
			this.camera = camera;
			this.demoCam = demoCam;
			this.autoSaver = autoSaver;

			ShowHiddenSettings = new SmartHandler<bool>(false);
			ShowStats = new SmartHandler<bool>(false);
			ShowGoodBadStarInfo = new SmartHandler<bool>(false);
			ShowPixelValue = new SmartHandler<bool>(false);

			// This sets the demo camera's own exposure-settings flag. It needs demoCam to be
			// assigned above, because the property reads it.
			DemoUseExpSets.Value = true;

			AddSaveFile(Path.Combine(settingsDir, "HiddenSettings.txt"));
		}

		#endregion

		#region public

		/// <summary>
		/// The owned flags go back to false and the demo and colour-mode handlers are cleared. The
		/// auto-save flag and the two directories are left as they are.
		/// </summary>
		public void ResetToFactorySettings()
		{
			ShowHiddenSettings.Value = false;
			ShowStats.Value = false;
			ShowGoodBadStarInfo.Value = false;
			ShowPixelValue.Value = false;
			DemoSaveRaw.ClearValue();
			DemoUseExpSets.ClearValue();
			DemoUseStackSets.ClearValue();
			DemoIgnoreExpTime.ClearValue();
			CameraColourMode.ClearValue();
		} 

		#endregion

		#region IHiddenSettings impl

		public ISetableSmartHandler<bool> ShowHiddenSettings { get; private set; }

		public ISetableSmartHandler<bool> ShowStats { get; private set; }

		public IIxsalinDirectory DemoCamDir => demoCam.ReplayControl.ReplayDir;

		public ISetableSmartHandler<bool> DemoSaveRaw => demoCam.SaveRawData;

		public ISetableSmartHandler<bool> DemoUseExpSets => demoCam.SetExposureSettings;

		public ISetableSmartHandler<bool> DemoUseStackSets => demoCam.SetStackingSettings;

		public ISetableSmartHandler<bool> DemoIgnoreExpTime => demoCam.IgnoreExposureTime;

		public ISetableSmartHandler<bool> ShowGoodBadStarInfo { get; private set; }

		public ISetableSmartHandler<bool> ShowPixelValue { get; private set; }

		public ISetableSmartHandler<CameraColourMode> CameraColourMode => camera.ColourMode;

		public ISetableSmartHandler<bool> AutoSaveRawData => autoSaver.IsAutoSave;

		public IIxsalinDirectory RawDataDir => autoSaver.Directory; 

		#endregion

		#region privs

		private IAutoSaverEditor autoSaver; 
		private ICamera2 camera;
		private IDemoCam2 demoCam; 

		#endregion
	}
}
