/*
 * Builds an exposure settings editor for a camera whose rows share the camera's own smart values.
 * The private SettingsClass gathers those values and ties extra ones back to the camera: the
 * preset choice, Y binning, and three E2V gain flags packed into one number. The view model then
 * sets each row's visibility from the constructor flags and the camera's option support. It gates
 * the exposure time, binning, preset, gain and offset rows on IsEnabled. Gain and offset rows are
 * visible only while the preset is Custom.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;

namespace Ixsalin.Image
{
    public class ExposureSettingsVM : BaseListener
    {
        ICamera2 camera;
        SmartBoolHandlerAND powerSaveDuringLongExposureIsVisible;

        public ExposureSettingsVM(ICamera2 camera, bool allowPreview = true, bool allowPadData = true, bool allowEvenIll = true, bool allowPowerSaveDuringLongExp = false, bool hideFastMode = false)
        {
            this.camera = camera;
            ICameraSpecificOptions cso = camera.CameraSpecificOptions;
            // Editor rows are keyed by SettingsClass property names, taken from each lambda by
            // Tools.GetPropertyName, so renaming a property there must keep these calls in step.
            SettingsClass sc = new SettingsClass(camera);

            // Starts true; clearing it affects only the five rows given an enabled function
            // further down.
            IsEnabled = new SmartHandler<bool>(true);
            ShowPowerSaveDuringLongExposure = new SmartHandler<bool>(allowPowerSaveDuringLongExp);
            // Starts false, so the three Sony IMX A3V3 rows stay hidden until a caller sets it,
            // even on a camera that supports them.
            ShowSonyIMXA3V3Settings = new SmartHandler<bool>(false);

            // Power save during long exposure is shown only when
            // ShowPowerSaveDuringLongExposure is set and the camera has the option; that
            // flag starts from allowPowerSaveDuringLongExp.
            powerSaveDuringLongExposureIsVisible = new SmartBoolHandlerAND(ShowPowerSaveDuringLongExposure, camera.CameraSpecificOptions.PowerSaveDuringLongExposure.HasOption);

            Settings = new SettingsEditor(sc, true);


            // With allowPreview the row follows the camera's HasPreview; without it the row is
            // hidden whatever the camera reports.
            if (allowPreview)
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Preview), camera.PreviewModeControl.HasPreview);
            }
            else
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Preview), false);
            }

            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Dark), camera.DarkModeControl.CanControl);
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.CDC), camera.ColumnRepair.HasColumnRepair);

            // Same pattern as preview: the caller flag can only hide the row, never show an option
            // the camera lacks.
            if (allowPadData)
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.PadData), camera.CameraSpecificOptions.PadData.HasOption);
            }
            else
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.PadData), false);
            }

            // Same rule for even illumination.
            if (allowEvenIll)
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.EvenIllum), camera.CameraSpecificOptions.EvenIllumination.HasOption);
            }
            else
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.EvenIllum), false);
            }

            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.PowerSaveLongExp), powerSaveDuringLongExposureIsVisible);

            // Besides hiding both speed rows, this writes power-save exposure speed and 16-bit
            // send mode into the camera at construction, so the hidden settings are pinned rather
            // than left at the camera's previous values.
            if (hideFastMode)
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.ExpSpeed), false);
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.BitSendMode), false);

                camera.CameraSpecificOptions.ExposureSpeed.Value.Value = CameraSpecificOptionsExposureSpeed.PowerSave;
                camera.CameraSpecificOptions.BitSendMode.Value.Value = CameraSpecificOptionsBitSendMode.Bit16Mode;
            }
            else
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.ExpSpeed), camera.CameraSpecificOptions.ExposureSpeed.HasOption);
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.BitSendMode), camera.CameraSpecificOptions.BitSendMode.HasOption);
            }

            // Gain and offset use functions instead of handlers: each checks option support first
            // and then whether the preset is Custom.
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Preset), cso.GOPresetMode.HasOption);
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Gain), () => { return OptionIsVisible(cso.CustomGain); });
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Offset), () => { return OptionIsVisible(cso.CustomOffset); });

            // On every connection state change the gain and offset visibility functions are
            // registered again with the same closures.
            AddListen(camera.Connection.IsConnected, () =>
            {
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Gain), () => { return OptionIsVisible(cso.CustomGain); });
                Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.Offset), () => { return OptionIsVisible(cso.CustomOffset); });
            }, false);

            // Only exposure time, binning, preset, gain and offset get an enabled function; no
            // other row is tied to IsEnabled here.
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.ExposureTime), IsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.Binning), IsEnabled);

            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.Preset), IsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.Gain), IsEnabled);
            Settings.SetEnabledFunction(Tools.GetPropertyName(() => sc.Offset), IsEnabled);

            // Each Sony row is visible only when both the caller's ShowSonyIMXA3V3Settings flag
            // and the camera's support for that particular option are true.
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.SonyIMXA3V3SupplyMode), new SmartBoolHandlerAND(ShowSonyIMXA3V3Settings, cso.SonyIMXA3V3SupplyMode.HasOption));
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.SonyIMXA3V3StartExposureDelay), new SmartBoolHandlerAND(ShowSonyIMXA3V3Settings, cso.SonyIMXA3V3StartExposureDelay.HasOption));
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.SonyIMXA3V3EndExposureDelay), new SmartBoolHandlerAND(ShowSonyIMXA3V3Settings, cso.SonyIMXA3V3EndExposureDelay.HasOption));

            // A preset change refreshes the editor, and that is when the Custom check inside the
            // gain and offset visibility functions can give a new answer.
            AddListen(cso.GOPresetMode.Value, () =>
            {
                Settings.RefreshValues();
            }, false);

            // Each new preset value v is passed to AssertMode, which assigns it to the camera's
            // preset handler again.
            AddListen(cso.GOPresetMode.Value, (v) =>
            {
                AssertMode(v);
            }, false);

            // ADC select and the three gain flags follow the camera's E2V option support; all
            // three gain rows share the single E2VGainABC support flag.
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.ADCSelect), cso.E2VADCSelect.HasOption);
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.GainA), cso.E2VGainABC.HasOption);
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.GainB), cso.E2VGainABC.HasOption);
            Settings.SetVisibilityFunction(Tools.GetPropertyName(() => sc.GainC), cso.E2VGainABC.HasOption);
        }

        /// <summary>
        /// Sets the camera's preset to mode; called only from the preset listener in the
        /// constructor.
        /// </summary>
        void AssertMode(CameraSpecificOptionsGOPresetMode mode)
        {
            camera.CameraSpecificOptions.GOPresetMode.Value.Value = mode;
        }

        /// <summary>
        /// Example: with CustomGain supported and the preset at Custom this returns true; with any
        /// other preset, or without support, it returns false and the row is hidden.
        /// </summary>
        bool OptionIsVisible(ICameraSpecificOptionUShortRange option)
        {
            if (!option.HasOption.Value)
            {
                return false;
            }

            return camera.CameraSpecificOptions.GOPresetMode.Value.Value == CameraSpecificOptionsGOPresetMode.Custom;
        }
       
        public SettingsEditor Settings { get; private set; }
       
        public ISetableSmartHandler<bool> IsEnabled { get; private set; }

        public ISetableSmartHandler<bool> ShowPowerSaveDuringLongExposure { get; private set; }

        public ISetableSmartHandler<bool> ShowSonyIMXA3V3Settings { get; private set; }

        /// <summary>
        /// Property bag read by the editor. Almost every property holds a camera handler, so
        /// editing a row edits the camera value directly. GainA to GainC are the exception: they
        /// are local flags, packed into E2VGainABC whenever any of them changes.
        /// </summary>
        private class SettingsClass : BaseListener
        {
            private ICamera2 camera;
            /// <summary>
            /// Holds the E2V gain flags in creation order; a flag's index gives its bit in the
            /// packed value.
            /// </summary>
            SimpleArray<ISmartHandler<bool>> gainABCs = new SimpleArray<ISmartHandler<bool>>();
            public SettingsClass(ICamera2 camera)
            {
                this.camera = camera;
                ExposureTime = camera.ExposureTime;
                // Refers to X binning only; the listener further down copies each new X value into
                // Y binning.
                Binning = camera.XBin;
                Preview = camera.PreviewModeControl.Preview;

                Dark = camera.DarkModeControl.DarkMode;
                CDC = camera.ColumnRepair.FixColumns;

                PadData = camera.CameraSpecificOptions.PadData.Value;
                EvenIllum = camera.CameraSpecificOptions.EvenIllumination.Value;

                ExpSpeed = camera.CameraSpecificOptions.ExposureSpeed.Value;
                BitSendMode = camera.CameraSpecificOptions.BitSendMode.Value;
                PowerSaveLongExp = camera.CameraSpecificOptions.PowerSaveDuringLongExposure.Value;

                ICameraSpecificOptions cso = camera.CameraSpecificOptions;

                // The listener on Preset assigns v to cso.GOPresetMode.Value.Value, which is the
                // same handler Preset refers to.
                Preset = cso.GOPresetMode.Value;
                AddListen(Preset, (v) =>
                {
                    cso.GOPresetMode.Value.Value = v;
                }, false);

                Gain = cso.CustomGain.Value;
                Offset = cso.CustomOffset.Value;

                AddListen(camera.XBin.Value, (v) =>
                {
                    // keep y bin same as x bin
                    camera.YBin.Value.Value = v;
                }, false);


                SonyIMXA3V3SupplyMode = cso.SonyIMXA3V3SupplyMode.Value;
                SonyIMXA3V3StartExposureDelay = cso.SonyIMXA3V3StartExposureDelay.Value;
                SonyIMXA3V3EndExposureDelay = cso.SonyIMXA3V3EndExposureDelay.Value;

                ADCSelect = cso.E2VADCSelect.Value;
                // Call order fixes the bit weights: GainA is bit 0 (value 1), GainB bit 1 (value
                // 2), GainC bit 2 (value 4).
                GainA = AddE2VGainABC();
                GainB = AddE2VGainABC();
                GainC = AddE2VGainABC();

            }

            /// <summary>
            /// Creates a flag starting false and appends it to gainABCs. Any change to the flag
            /// repacks all flags into the camera value.
            /// </summary>
            ISetableSmartHandler<bool> AddE2VGainABC()
            {
                var h = gainABCs.Add(new SmartHandler<bool>(false), true);
                AddListen(h, UpdateE2VGainABC, false);
                return h;
            }

            /// <summary>
            /// Packs the flags into a bit mask, with flag i weighted 2^i through the doubling of
            /// eachValue. Example: GainA true, GainB false, GainC true gives 1 + 4 = 5, which is
            /// written to the camera's E2VGainABC. All flags false gives 0.
            /// </summary>
            void UpdateE2VGainABC()
            {
                int result = 0;
                int arraySize = gainABCs.Count;
                int eachValue = 1;

                for (int i = 0; i < arraySize; i++)
                {
                    if (gainABCs[i].Value)
                    {
                        result += eachValue;
                    }
                    eachValue = eachValue << 1;
                }
                camera.CameraSpecificOptions.E2VGainABC.Value.Value.Value = result;
            }

            /// <summary>
            /// The camera's exposure time range itself, so a value set in the editor lands on the
            /// camera.
            /// </summary>
            public ISmartRangeTimeSpan ExposureTime { get; private set; }

            public ISmartRangeInt Binning { get; private set; }

            public ISetableSmartHandler<bool> Preview
            {
                get;
                private set;
            }
            public ISetableSmartHandler<bool> Dark
            {
                get;
                private set;
            }
            public ISetableSmartHandler<bool> CDC
            {
                get;
                private set;
            }

            public ISetableSmartHandler<bool> PadData
            {
                get;
                private set;
            }

            public ISetableSmartHandler<bool> EvenIllum
            {
                get;
                private set;
            }

            public ISetableSmartHandler<CameraSpecificOptionsExposureSpeed> ExpSpeed
            {
                get;
                private set;
            }

            public ISetableSmartHandler<CameraSpecificOptionsBitSendMode> BitSendMode
            {
                get;
                private set;
            }

            public ISetableSmartHandler<bool> PowerSaveLongExp
            {
                get;
                private set;
            }

            public ISetableSmartHandler<CameraSpecificOptionsGOPresetMode> Preset
            {
                get;
                private set;
            }

            public ISmartRangeInt Gain
            {
                get;
                private set;
            }

            public ISmartRangeInt Offset
            {
                get;
                private set;
            }

            public ISetableSmartHandler<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode
            {
                get;
                private set;
            }

            public ISmartRangeInt SonyIMXA3V3StartExposureDelay
            {
                get;
                private set;
            }

            public ISmartRangeInt SonyIMXA3V3EndExposureDelay
            {
                get;
                private set;
            }

            public ISetableSmartHandler<CameraSpecificOptionsE2VADCSelect> ADCSelect
            {
                get;
                private set;
            }

            public ISetableSmartHandler<bool> GainA
            {
                get;
                private set;
            }

            public ISetableSmartHandler<bool> GainB
            {
                get;
                private set;
            }

            public ISetableSmartHandler<bool> GainC
            {
                get;
                private set;
            }
        }
    }
}
