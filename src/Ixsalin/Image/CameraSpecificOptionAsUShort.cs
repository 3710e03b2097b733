/*
 * Exposes one camera-specific option from the Artemis DLL as a typed smart value. The converter
 * maps the raw ushort read from the camera to T, and convertBack maps T back to a ushort.
 * SetHandle binds a camera and loads the option; after that, each value change goes back to the
 * DLL through SendValue.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class CameraSpecificOptionAsUShort<T> : SmartHandler<T>, ICameraSpecificOptions<T>
	{
		private IArtemisDLL dll;
		private ushort id;
		private IntPtr handle;
		private SmartHandler<bool> hasOption;
		private Func<ushort, T> converter;
		private Func<T, ushort> convertBack;

		public CameraSpecificOptionAsUShort(ushort id, Func<ushort, T> converter, Func<T, ushort> convertBack, IArtemisDLL dll)
		{
			this.dll = dll;
			this.id = id;
			this.converter = converter;
			this.convertBack = convertBack;
			hasOption = new SmartHandler<bool>(false);

			AddListen(this, SendValue);
		}
		public void SetHandle(IntPtr handle)
		{
			this.handle = handle;
			hasOption.Value = dll.HasCameraSpecificOption(handle, id);
			if (!hasOption.Value)
			{
				// When the camera lacks the option, the value resets to default and the DLL is not
				// read.
				Value = default(T);
				return;
			}
			ushort v;
			// The value is only replaced when the read returns OK; otherwise the previous value
			// stays.
			if (dll.CameraSpecificOptionGet(handle, id, out v) == ArtemisError.OK)
			{
				Value = converter(v);
			}
		}

		private void SendValue()
		{
			dll.CameraSpecificOptionSet(handle, id, convertBack(Value));
		}

		public ISmartHandler<bool> HasOption
		{
			get
			{
				return hasOption;
			}
		}
	}
}
