/*
 * Presents a cooling control and two camera-specific options, sensor temperature and window
 * heater, as bindable view properties. The constructor wraps the control in a SettingsEditor with
 * Delta and Power hidden. It then ties each underlying handler to the property that reads it, so
 * the view hears when cooling, the sensor temperature or the window heater's availability or value
 * changes.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
	public class CoolingControlVM : VMBaseCore
	{
		private ICoolingControl control;
		private ICameraSpecificOptions cameraSpecificOptions;

		public CoolingControlVM(ICoolingControl control, ICameraSpecificOptions cameraSpecificOptions)
			: base(null)
		{
			this.control = control;
			this.cameraSpecificOptions = cameraSpecificOptions;

			OnOffToggle = control.OnOffSwitch;
			Settings = new SettingsEditor(control, true);
			Settings.SetVisibilityFunction(Tools.GetPropertyName(() => control.Delta), SmartHandler.AlwaysFalse);
			Settings.SetVisibilityFunction(Tools.GetPropertyName(() => control.Power), SmartHandler.AlwaysFalse);

			// If the command is turned on and off the view needs to be updated
			AddFireChange(control.HasCooling, () => HasCooling);

			AddFireChange(cameraSpecificOptions.SensorTemp.HasOption, () => HasSensorTemp);
			AddFireChange(cameraSpecificOptions.SensorTemp.Value, () => SensorTemp);
			AddFireChange(cameraSpecificOptions.WindowHeater.HasOption, () => HasWindowHeater);
			AddFireChange(cameraSpecificOptions.WindowHeater.Value, () => WindowHeater);
		}

		public bool HasCooling
		{
			get { return control.HasCooling.Value; }
		}

		public SettingsEditor Settings
		{
			get;
			private set;
		}

		public ISmartToggle OnOffToggle { get; private set; }

		public bool HasSensorTemp
		{
			get { return cameraSpecificOptions.SensorTemp.HasOption.Value; }
		}

		public string SensorTemp
		{
			// Scales the raw reading by 0.1 and formats it to two decimals, so a raw 235 gives
			// "23.50".
			get { return String.Format("{0:f2}", 0.1 * cameraSpecificOptions.SensorTemp.Value.Value); }
		}

		public bool HasWindowHeater
		{
			get { return cameraSpecificOptions.WindowHeater.HasOption.Value; }
		}

		public bool WindowHeater
		{
			get { return cameraSpecificOptions.WindowHeater.Value.Value; }

			set
			{
				// Writes through to the camera option; the view hears of it through the
				// WindowHeater link registered with AddFireChange in the constructor.
				cameraSpecificOptions.WindowHeater.Value.Value = value;
			}
		}
	}
}
