/*
 * Gives read and write access to the EEPROM of one camera handle through the Artemis DLL wrapper.
 * SetHandle must be called first. Until it supplies a non-zero handle and the DLL reports EEPROM
 * support, both operations return NotConnected without calling the DLL.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class EEPDevice: IEEPDevice
	{

		#region constructors

		public EEPDevice(IArtemisDLL artemisDLL)
		{
			this.artemisDLL = artemisDLL;
			handle = IntPtr.Zero;
			canInteractWithEEPROM = new SmartHandler<bool>(false);
		}

		#endregion

		#region public

		public void SetHandle(IntPtr handle)
		{
			this.handle = handle;
			// The capability is asked for again on every handle change, so the observable flag
			// follows the current handle.
			canInteractWithEEPROM.Value = artemisDLL.CanInteractWithEEPROM(handle);
		} 

		#endregion

		#region IEEPDevice impl

		public ArtemisError WriteToEEPROM(int address, IArray<byte> data)
		{
			if (handle == IntPtr.Zero)
			{
				return ArtemisError.NotConnected;
			}
			if (!canInteractWithEEPROM.Value)
			{
				return ArtemisError.NotConnected;
			}
			return artemisDLL.WriteToEEPROM(handle, address, data);
		}

		public ArtemisError ReadFromEEPROM(int address, int length, out IArray<byte> data)
		{
			if (handle == IntPtr.Zero)
			{
				// With no handle the caller gets an empty array, but when the device cannot use
				// its EEPROM the data is null.
				data = SimpleArray<byte>.Empty;
				return ArtemisError.NotConnected;
			}
			if (!canInteractWithEEPROM.Value)
			{
				data = null;
				return ArtemisError.NotConnected;
			}
			return artemisDLL.ReadFromEEPROM(handle, address, length, out data);
		}

		public ISmartHandler<bool> CanInteractWithEEPROM => canInteractWithEEPROM;

		#endregion

		#region privs

		private IntPtr handle;
		private IArtemisDLL artemisDLL;
		private SmartHandler<bool> canInteractWithEEPROM;

		#endregion
	}
}
