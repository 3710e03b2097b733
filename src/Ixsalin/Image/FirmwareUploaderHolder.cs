/*
 * Wraps a replaceable firmware uploader behind one fixed reference. Set sends uploads to the given
 * uploader and points the holder's capability flag at that uploader's flag. With null, set
 * directly or through Clear, uploads return false with NotConnected and the flag is cleared.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class FirmwareUploaderHolder: IFirmwareUploader
	{
		#region constructors

		public FirmwareUploaderHolder()
		{
			canUploadFirmware = new SmartHandlerHolder<bool>(false);
		} 

		#endregion

		#region public

		public void Clear()
		{
			Set(null);
		}

		public void Set(IFirmwareUploader value)
		{
			firmwareUploader = value;
			if (value == null)
			{
				canUploadFirmware.Clear();
			}
			else
			{
				canUploadFirmware.SetHandler(value.CanUploadFirmare);
			}
		}

		#endregion

		#region IFirmwareUploader impl

		public bool UploadFirmware(string file, out ArtemisError error)
		{
			if (firmwareUploader == null)
			{
				error = ArtemisError.NotConnected;
				return false;
			}
			return firmwareUploader.UploadFirmware(file, out error);
		}

		public ISmartHandler<bool> CanUploadFirmare => canUploadFirmware; 

		#endregion

		#region privs

		private IFirmwareUploader firmwareUploader;
		private SmartHandlerHolder<bool> canUploadFirmware;

		#endregion

	}
}
