/*
 * Helpers that find the first listed camera of a given type, then either return it (or the list's
 * None entry) or create it through the manager.
 */
using System;
using System.Linq;

namespace Ixsalin.Image
{
	public static class ICameraListExtender
	{
		public static IAvailableCamera FirstOfTypeOrEmpty(this ICameraList list, CameraType type)
		{
			var camera = list.AvailableCameras
				.FirstOrDefault (a => a.Type == type);

			if (camera != null) {
				return camera;
			}

			return list.None;
		}


		public static IControlableCamera CreateFirstOfType(this ICameraListManager list, CameraType type)
		{
			var camera = list.AvailableCameras
				.FirstOrDefault (a => a.Type == type);

			// Expects at least one camera of the given type to be listed.
			return list.CreateCamera (camera.SerialNumber);
		}
	}
}
