using Ixsalin.Core;
using Ixsalin.Image;
using Dusk.Core.Model;
using System;


namespace Dusk.Core.VM
{
    /// <summary>
    /// Class to implement tab on dusk main window
    /// The tab displays controls relating the to 
    /// focus process.
    /// </summary>
    public class FocusTabVM : VMBaseCore
    {
        /// <summary>
        /// Both fields are set once in the constructor and read by the bound properties, which
        /// throw if the constructor was given null for either.
        /// </summary>
        IImager imager;
        IAdvancedSettings advancedSettings;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="imager">The instant of IImager to use</param>
        /// <param name="advancedSettings">The advanced settings instance to use</param>
        public FocusTabVM(IImager imager, IAdvancedSettings advancedSettings)
            : base(null)
        {
            this.imager = imager;
            this.advancedSettings = advancedSettings;
            // Each child view model wraps the matching object of the same imager, so the focuser,
            // auto focuser and subframe on this tab all act on one camera.
            IFocuser focuser = imager.Focuser;
            this.Focuser = new FocuserVM(focuser);
            this.AutoFocuserSettings = new AutoFocuserVM(this.imager.AutoFocuser);
            this.Subframe = new SubframeVM(imager.Camera.Subframe);
            this.AutoFocuser = imager.AutoFocuser;

            /* Set title and value shared column sizes to allow the various
             * controls to line up with each other */
            Focuser.Settings.TitleSharedColumnSize = "FocusTabVMTitleSize";
            // Every section on the tab shares the same column size name, so titles and values line
            // up in one grid; renaming it in one place only breaks the alignment.
            AutoFocuserSettings.Settings.TitleSharedColumnSize = "FocusTabVMTitleSize";
            Subframe.Settings.TitleSharedColumnSize = "FocusTabVMTitleSize";

            Focuser.Settings.ValueSharedColumnSize = "FocusTabVMValueSize";
            AutoFocuserSettings.Settings.ValueSharedColumnSize = "FocusTabVMValueSize";
            Subframe.Settings.ValueSharedColumnSize = "FocusTabVMValueSize";

            /* And some action handlers for stuff like 
             * starting/stopping an exposure, or auto focus */
            this.TakeImage = AutoFocuser.TakeFullImageStartStop;
            this.StartStopAutoFocus = AutoFocuser.AutoFocusStartStop;

            /* Add the listeners that track when the various properties
             * change so that we can raise a notification that will
             * update the view */
            AddFireChange(imager.Camera.Connection.IsConnected, () => HasCamera);
            // Each derived property needs a listener on the handler it reads, otherwise the view
            // keeps showing a stale value. A property added later must get its own line here.
            AddFireChange(AutoFocuser.HFR, () => HFR);
            AddFireChange(advancedSettings.ShowHFR, () => ShowHFR);
            AddFireChange(AutoFocuser.AutoFocusProgress.IsRunning, () => ShowProgress);
            AddFireChange(AutoFocuser.AutoFocusProgress.ProgressPercent, () => Progress);
            // One change of focus type raises both ShowGraph and ShowFWHM, because the two flags
            // are read from the same value.
            AddFireChange(AutoFocuser.AutoFocusType, () => ShowGraph, () => ShowFWHM);
            AddFireChange(AutoFocuser.ManualFocusFWHM, () => ManualFWHM);
        }

        /// <summary>
        /// Flag showing whether a camera is connected
        /// </summary>
        public bool HasCamera
        {
            get { return imager.Camera.Connection.IsConnected.Value; }
        }

        #region Binding properties

        /// <summary>
        /// Gets the view model of the focuser
        /// </summary>
        public FocuserVM Focuser { get; }

        /// <summary>
        /// Gets the view model of the auto focuser settings
        /// </summary>
        public AutoFocuserVM AutoFocuserSettings { get; }

        /// <summary>
        /// Gets the view model of the subframe - subframes are
        /// used in the focus process
        /// </summary>
        public SubframeVM Subframe { get; }

        /// <summary>
        /// Gets the current hfr value as a formatted string
        /// </summary>
        public string HFR
        {
            // Two decimal places, so an HFR of 2.456 shows as "2.46".
            get { return string.Format("{0:f2}", AutoFocuser.HFR.Value); }
        }

        /// <summary>
        /// Gets a flag showing whether the user would like to see
        /// the hfr fields.
        /// </summary>
        public bool ShowHFR
        {
            get { return advancedSettings.ShowHFR.Value; }
        }

        /// <summary>
        /// Gets a flag showing whether the auto focus progress is running
        /// </summary>
        public bool ShowProgress
        {
            get { return AutoFocuser.AutoFocusProgress.IsRunning.Value; }
        }

        /// <summary>
        /// Gets the current focus progress as a fraction of the run, 0 to 1
        /// </summary>
        public double Progress
        {
            get { return AutoFocuser.AutoFocusProgress.ProgressPercent.Value / 100.0; }
        }

        /// <summary>
        /// Gets the current auto focuser
        /// </summary>
        public IAutoFocuser AutoFocuser { get; }

        /// <summary>
        /// Gets a flag showing whether to show the auto focus
        /// graph (i.e. a plot of HFR vs position)
        /// </summary>
        public bool ShowGraph
        {
            // ShowGraph and ShowFWHM test for different focus types, so at most one of them is
            // true; a third type would leave both false.
            get { return AutoFocuser.AutoFocusType.Value == AutoFocusType.Auto; }
        }

        /// <summary>
        /// Gets a flag showing whether to display the fwhm
        /// manual entry button and text box
        /// </summary>
        public bool ShowFWHM
        {
            get { return AutoFocuser.AutoFocusType.Value == AutoFocusType.Manual; }
        }

        /// <summary>
        /// Gets the current manual fwhm value as a formatted string
        /// </summary>
        public string ManualFWHM
        {
            get { return string.Format("{0:f2}", AutoFocuser.ManualFocusFWHM.Value); }
        }

        /// <summary>
        /// Gets an operation that will start and stop taking a single image/subframe
        /// within the focus process
        /// </summary>
        public ISmartToggle TakeImage { get; }

        /// <summary>
        /// Gets an operation that will start or stop the auto focus process
        /// </summary>
        public ISmartToggle StartStopAutoFocus { get; }

        #endregion
    }
}
