using Ixsalin.Core;

using System.IO;

namespace Ixsalin.Image
{
	/// <summary>
	/// Minimal camera app that only creates the Artemis camera manager; the holder is never
	/// assigned a camera here.
	/// </summary>
	public class SimpleCameraAppTemp : StandardApp
	{
		private Camera2Holder camera;
		private Camera2Manager cameraManager;

		public SimpleCameraAppTemp(
			string appName,
			IxsalinApplicationType appType,
			ITimingHelper timing,
			IArtemisDLL artemisDLL = null)
			: this(appName, appType, timing, CameraFilters.AcceptAll, artemisDLL)
		{
		}

		public SimpleCameraAppTemp(
			string appName,
			IxsalinApplicationType appType,
			ITimingHelper timing,
			ICameraFilter cameraFilter,
			IArtemisDLL artemisDLL = null)
			: base(appName, appType, timing, Company.Ixsalin)
		{
			// A null DLL falls back to the direct Artemis binding.
			if (artemisDLL == null)
			{
				artemisDLL = ArtemisDLL.Direct;
			}

			this.camera = new Camera2Holder();

			// Camera settings are kept under a "Cameras" folder in the app settings directory.
			this.cameraManager = this.AddChild<Camera2Manager>(new Camera2Manager(timing, Path.Combine(this.SettingsDir, "Cameras"), cameraFilter, artemisDLL));
		}
	}
}
