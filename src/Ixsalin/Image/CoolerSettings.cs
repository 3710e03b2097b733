/*
 * Presents a cooling control to the settings layer. Most members are passed straight through. It
 * keeps its own Status string, which is rebuilt from the control's status enum name with
 * Tools.RemoveCamelCase on every status change.
 */
using System;
using System.Reflection;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    [Obfuscation( Exclude = true, Feature = "renaming" )]
	public class CoolerSettings : SettingsBase<ICoolerSettings>, ICoolerSettings
	{	
        ICoolingControl        coolingControl;
        SmartHandler<string>   status;

		public CoolerSettings(ICoolingControl coolingControl)
		{
			this.coolingControl = coolingControl;

            // Empty until the first status change reaches the listener below.
            status = new SmartHandler<string>( String.Empty);
            AddListen( coolingControl.Status, () => status.Value = Tools.RemoveCamelCase( coolingControl.Status.Value.ToString() ), false );
		}

		public ISmartToggle OnOffSwitch
		{
            get { return coolingControl.OnOffSwitch; }
		}

        public ISmartHandler<bool> HasCooling
		{
            get { return coolingControl.HasCooling; }
		}

        public ISmartHandler<string> Status
		{
            get { return status; }
		}

		public ISmartHandler<double> Temperature
		{
            get { return coolingControl.Temperature; }
		}

        public ISmartHandler<double> Delta
		{
            get { return coolingControl.Delta; }
		}

        public ISmartRangeInt SetPoint
		{
            get { return coolingControl.SetPoint; }
		}
	}
}
