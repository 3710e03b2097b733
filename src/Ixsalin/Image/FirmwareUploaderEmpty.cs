/*
 * Provides a firmware uploader that is never connected: every upload returns false with
 * NotConnected, and its capability flag is always false. FirmwareUploaders.Empty and
 * FirmwareUploaderEmpty.Empty each hold a separate instance.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public static class FirmwareUploaders
	{
		#region privs

		public static IFirmwareUploader Empty
		{
			get
			{
				return empty;
			}
		}

		private static IFirmwareUploader empty = new FirmwareUploaderEmpty(); 

		#endregion
	}

	public class FirmwareUploaderEmpty: IFirmwareUploader
	{

		#region privs

		private static IFirmwareUploader empty = new FirmwareUploaderEmpty();

		public static IFirmwareUploader Empty => empty; 

		#endregion

		public bool UploadFirmware(string file, out ArtemisError error)
		{
			error = ArtemisError.NotConnected;
			return false;
		}

		public ISmartHandler<bool> CanUploadFirmare => SmartHandler.AlwaysFalse;
	}
}
