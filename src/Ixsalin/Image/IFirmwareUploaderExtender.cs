/*
 * Adds an upload overload that drops the success flag and returns only the error code.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public static class IFirmwareUploaderExtender
	{
		public static ArtemisError UploadFirmware(this IFirmwareUploader uploader, string file)
		{
			ArtemisError error;
			uploader.UploadFirmware(file, out error);
			return error;
		}
	}


}
