/*
 * Wraps a replaceable EEPROM device so callers can keep one reference while the device behind it
 * changes. Set sends all later calls to the given device and points the holder's capability flag
 * at that device's flag. Set(null) or Clear detaches the device, after which operations return
 * NotConnected with null data and the flag is cleared.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class EEPDeviceHolder: IEEPDevice
	{
		#region constructors

		public EEPDeviceHolder()
		{
			canInteractWithEEPROM = new SmartHandlerHolder<bool>(false);
		} 

		#endregion

		#region public

		public void Clear()
		{
			Set(null);
		}

		public void Set(IEEPDevice value)
		{
			eepDevice = value;
			if (value == null)
			{
				canInteractWithEEPROM.Clear();
			}
			else
			{
				canInteractWithEEPROM.SetHandler(value.CanInteractWithEEPROM);
			}
		}

		#endregion

		#region IEEPDevice impl

		public ArtemisError WriteToEEPROM(int address, IArray<byte> data)
		{
			if (eepDevice == null)
			{
				return ArtemisError.NotConnected;
			}
			return eepDevice.WriteToEEPROM(address, data);
		}

		public ArtemisError ReadFromEEPROM(int address, int length, out IArray<byte> data)
		{
			if (eepDevice == null)
			{
				data = null;
				return ArtemisError.NotConnected;
			}
			return eepDevice.ReadFromEEPROM(address, length, out data);
		}

		public ISmartHandler<bool> CanInteractWithEEPROM => canInteractWithEEPROM;

		#endregion

		#region privs

		private IEEPDevice eepDevice;
		private SmartHandlerHolder<bool> canInteractWithEEPROM;

		#endregion
	}
}
