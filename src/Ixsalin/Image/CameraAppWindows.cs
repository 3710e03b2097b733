/*
 * Two thin app bases. CameraAppWindows fixes the application type to Windows and falls back to
 * CameraFilters.AcceptAll when no filter is given. CameraAppWindowsConsole also fixes the OS
 * helper to OSHelperImageStandard.App.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class CameraAppWindows : CameraAppBase
    {
        protected CameraAppWindows(string appName, ITimingHelper timing, IOSHelperImage osHelper, ICameraFilter cameraFilter = null, IArtemisDLL artemisDLL = null)
            : base(appName, IxsalinApplicationType.Windows, timing, osHelper, cameraFilter ?? CameraFilters.AcceptAll, artemisDLL)
        { }
	}

	public class CameraAppWindowsConsole : CameraAppWindows
    {
		protected CameraAppWindowsConsole(string appName, ITimingHelper timing, ICameraFilter cameraFilter = null, IArtemisDLL artemisDLL = null)
			: base(appName, timing, OSHelperImageStandard.App, cameraFilter, artemisDLL)
        { }
    }
}
