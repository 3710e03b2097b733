/*
 * Uploads firmware to one camera handle through the Artemis DLL wrapper. SetHandle stores the
 * handle and asks the DLL whether an upload is possible. Until there is a non-zero handle and that
 * flag is true, UploadFirmware returns false with InvalidParameters and does not call the DLL.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class FirmwareUploader: IFirmwareUploader
	{

		#region constructors

		public FirmwareUploader(IArtemisDLL artemisDLL)
		{
			this.artemisDLL = artemisDLL;
			handle = IntPtr.Zero;
			canUploadFirmware = new SmartHandler<bool>(false);
		} 

		#endregion

		#region public

		public void SetHandle(IntPtr handle)
		{
			this.handle = handle;
			canUploadFirmware.Value = artemisDLL.CanUploadFirmware(handle);
		}
	
		#endregion

		#region IFirmwareUploader impl

		public bool UploadFirmware(string file, out ArtemisError error)
		{
			if (handle == IntPtr.Zero)
			{
				error = ArtemisError.InvalidParameters;
				return false;
			}
			if (!canUploadFirmware.Value)
			{
				error = ArtemisError.InvalidParameters;
				return false;
			}
			return artemisDLL.UploadFirmware(handle, file, out error);
		}

		public ISmartHandler<bool> CanUploadFirmare => canUploadFirmware;

		#endregion

		#region privs

		private IntPtr handle;
		private IArtemisDLL artemisDLL;
		private SmartHandler<bool> canUploadFirmware;

		#endregion
	}
}
