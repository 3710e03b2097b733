/*
 * Provides an EEPROM device that is never connected: writes and reads return NotConnected, reads
 * give null data, and its capability flag is always false. EEPDevices.Empty and
 * EEPDeviceEmpty.Empty each hold their own separate instance.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public static class EEPDevices
	{
		#region privs

		public static IEEPDevice Empty
		{
			get
			{
				return empty;
			}
		}

		private static IEEPDevice empty = new EEPDeviceEmpty(); 

		#endregion
	}

	public class EEPDeviceEmpty: IEEPDevice
	{
		#region privs

		private static IEEPDevice empty = new EEPDeviceEmpty();
		#endregion

		public static IEEPDevice Empty => empty;

		public ArtemisError WriteToEEPROM(int address, IArray<byte> data)
		{
			return ArtemisError.NotConnected;
		}

		public ArtemisError ReadFromEEPROM(int address, int length, out IArray<byte> data)
		{
			data = null;
			return ArtemisError.NotConnected;
		}

		public ISmartHandler<bool> CanInteractWithEEPROM => SmartHandler.AlwaysFalse;
	}
}
