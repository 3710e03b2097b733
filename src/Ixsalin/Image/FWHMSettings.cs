/*
 * Persisted FWHM settings holding only the full-screen mode, which starts as Off and resets to
 * Off. The constructor's argument is used as a directory, with FWHMSettings.txt inside it
 * registered as the save file.
 */
using System.IO;
using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	[Obfuscation(Feature = "renaming", Exclude = true)]
	public class FWHMSettings: BaseSimpleUpdatable, IFWHMSettings
	{
		public FWHMSettings(string settingsFile)
		{
			FullScreen = new SmartHandler<FWHMFullScreenMode>(FWHMFullScreenMode.Off);
			AddSaveFile(Path.Combine(settingsFile, "FWHMSettings.txt"));
		}

		public void ResetToFactorySettings()
		{
			FullScreen.Value = FWHMFullScreenMode.Off;
		}

		public ISetableSmartHandler<FWHMFullScreenMode> FullScreen { get; private set; }
	}
}
