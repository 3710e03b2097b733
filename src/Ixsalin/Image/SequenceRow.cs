/*
 * One exposure step of a sequence, holding an ID, filename, on flag, binning, exposure time,
 * filter wheel position and script as observable handlers. The short constructors build a new row
 * with a fresh Guid and default values. The long constructor rebuilds a row from explicit values
 * and keeps the given ID.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class SequenceRow : ISequenceRow
	{
		/// <summary>
		/// The parameterless form gives the row an empty filename.
		/// </summary>
		public SequenceRow() : this(string.Empty)
		{	
		}

		public SequenceRow(string name)
		{
			ID = new SmartHandler<Guid>(Guid.NewGuid());
			Filename = new SmartHandler<string>(name);
			On = new SmartHandler<bool>(true);
			// Binning and FilterWheel use the same CreateLinear shape. This constructor passes 1
			// where the long constructor passes the supplied binning or filterWheel value.
			Binning = SmartRangeInt.CreateLinear(1,16,1,1);

            ExposureTime = SmartRangeTimeSpan.CreateList(CameraExposureDefaults.ExposureValues);
			// The exposure list is built first and then its value is set to one second, overriding
			// whatever CreateList selected.
			ExposureTime.Value.Value = TimeSpan.FromSeconds(1);

			FilterWheel = SmartRangeInt.CreateLinear(1,9,1,1);
			Script = new SmartHandler<string>(string.Empty);
		}

		public SequenceRow(string id, bool on, string filename, string scriptLocation, TimeSpan exposureTime, int binning, int filterWheel)
		{
			// new Guid throws FormatException for a malformed id string and ArgumentNullException
			// for null, so construction fails rather than producing a row.
			ID = new SmartHandler<Guid>(new Guid(id));
			Filename = new SmartHandler<string>(filename);
			On = new SmartHandler<bool>(on);
			Binning = SmartRangeInt.CreateLinear(1,16,binning,1);

            ExposureTime = SmartRangeTimeSpan.CreateList(CameraExposureDefaults.ExposureValues);
			ExposureTime.Value.Value = exposureTime;
			FilterWheel = SmartRangeInt.CreateLinear(1,9,filterWheel,1);
			Script = new SmartHandler<string>(scriptLocation);
		}

		public ISmartHandler<Guid> ID {get; private set; }
		public ISetableSmartHandler<string> Filename {get; private set; }
		public ISetableSmartHandler<bool> On {get; private set; }
		public ISmartRangeInt Binning {get; private set; }
		public ISmartRangeTimeSpan ExposureTime { get; private set; }
		public ISmartRangeInt FilterWheel {get; private set; }
		public ISetableSmartHandler<string> Script {get; private set; }
	}
}
