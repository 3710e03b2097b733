/*
 * View model that builds a SettingsEditor over an IImageAutoSaver and ties each setting row's
 * visibility to the saver's show flags. If the fast-mode writer is available at construction, the
 * fast-mode rows follow ShowFastMode, ShowMode, ShowRefreshScreenRate and ShowStreamProgress.
 * Progress values and visibilities are then raised as property changes for binding. Otherwise
 * those rows are hidden permanently. An optional Auto Save checkbox forwards its state to the
 * saver's toggle.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using System;
using System.Linq.Expressions;

namespace Ixsalin.Image
{
    public class ImageAutoSaverVM : VMBaseCore
    {
        private IImageAutoSaver imageSaver;

        public ImageAutoSaverVM(IImageAutoSaver imageSaver, bool includeAutoSave)
            : base(null)
        {
            this.imageSaver = imageSaver;
            this.Settings = new SettingsEditor(imageSaver, true);
            // Shows the size limit with two decimal places.
            this.Settings.SetRangeControlDisplayType("SizeLimitGB", RangeControlValueDisplayType.TwoDP);
            // The numbering options follow ShowAutoSaveOptions, which the saver clears at Fast
            // speed, because numbering applies only to per-frame saving.
            this.Settings.SetVisibilityFunction("AppendType", imageSaver.ShowAutoSaveOptions);
            this.Settings.SetVisibilityFunction("FileNumber", imageSaver.ShowAutoSaveOptions);
            // Availability is read only here. If it changes later, the visibility rules chosen now
            // stay in place.
            if (imageSaver.FastModeIsAvailable.Value)
            {
                this.Settings.SetVisibilityFunction("MemoryUsage", imageSaver.ShowFastMode);
                this.Settings.SetVisibilityFunction("State", imageSaver.ShowFastMode);
                this.Settings.SetVisibilityFunction("FPS", imageSaver.ShowFastMode);
                this.Settings.SetVisibilityFunction("FileType", imageSaver.ShowMode);
                this.Settings.SetVisibilityFunction("Mode", imageSaver.ShowMode);
                this.Settings.SetVisibilityFunction("SizeLimitGB", imageSaver.ShowMode);
                this.Settings.SetVisibilityFunction("DrawingMode", imageSaver.ShowMode);
                this.Settings.SetVisibilityFunction("RefreshScreenRate", imageSaver.ShowRefreshScreenRate);
                // The "Progress" row and the time-remaining row both follow the stream flag, not
                // the decode flag.
                this.Settings.SetVisibilityFunction("Progress", imageSaver.ShowStreamProgress);
                this.Settings.SetVisibilityFunction("TimeRemaining", imageSaver.ShowStreamProgress);

                // Each AddFireChange raises a change for the named property when the saver's
                // handler changes, so bound controls re-read StreamProgressVisible, DecodeProgress
                // and the rest.
                this.AddFireChange<bool>(imageSaver.ShowStreamProgress, () => this.StreamProgressVisible);
                this.AddFireChange<bool>(imageSaver.ShowDecodeProgress, () => this.DecodeProgressVisible);

                this.AddFireChange<int>(imageSaver.StreamProgress.ProgressPercent, () => this.StreamProgress);
                this.AddFireChange<int>(imageSaver.DecodeProgress.ProgressPercent, () => this.DecodeProgress);
            }
            else
            {
                // Only on this branch is the FileNameIsValid row hidden. It is selected by
                // expression rather than by name.
                this.Settings.SetVisibilityFunction(() => imageSaver.FileNameIsValid, false);
                this.Settings.SetVisibilityFunction("MemoryUsage", false);
                this.Settings.SetVisibilityFunction("State", false);
                this.Settings.SetVisibilityFunction("FPS", false);
                this.Settings.SetVisibilityFunction("FileType", false);
                this.Settings.SetVisibilityFunction("Mode", false);
                this.Settings.SetVisibilityFunction("SizeLimitGB", false);
                this.Settings.SetVisibilityFunction("DrawingMode", false);
                this.Settings.SetVisibilityFunction("RefreshScreenRate", false);
                this.Settings.SetVisibilityFunction("Progress", false);
                this.Settings.SetVisibilityFunction("TimeRemaining", false);
            }
            // FileNameIsValid is relayed in both branches, because the name check applies in
            // either mode.
            this.AddFireChange<bool>(imageSaver.FileNameIsValid, () => this.FileNameIsValid);
            if (includeAutoSave)
            {
                // The checkbox state lives in this local handler. Each change is pushed to the
                // saver's toggle through OnAutoSaveChanged.
                var autoSave = new SmartHandler<bool>();
                this.AddListen<bool>(autoSave, OnAutoSaveChanged);
                this.Settings.AddBoolItem("AutoSave", "Auto Save", autoSave);
            }
        }

        /// <summary>
        /// A true value turns the saver's AutoSave on through DoOn, and false turns it off through
        /// DoOff.
        /// </summary>
        private void OnAutoSaveChanged(bool autoSave)
        {
            if (autoSave)
            {
                imageSaver.AutoSave.DoOn();
            }
            else
            {
                imageSaver.AutoSave.DoOff();
            }
        }

        public SettingsEditor Settings { get; private set; }

        public ISmartAction CancelDecode
        {
            get
            {
                return this.imageSaver.CancelDecode;
            }
        }

        public int StreamProgress
        {
            get
            {
                // Reads the percent on each get. Change notices come from the AddFireChange
                // registrations made in the constructor.
                return (int)imageSaver.StreamProgress.ProgressPercent.Value;
            }
        }

        public int DecodeProgress
        {
            get
            {
                return (int)imageSaver.DecodeProgress.ProgressPercent.Value;
            }
        }

        public bool StreamProgressVisible
        {
            get
            {
                return this.imageSaver.ShowStreamProgress.Value;
            }
        }

        public bool DecodeProgressVisible
        {
            get
            {
                return this.imageSaver.ShowDecodeProgress.Value;
            }
        }

        public bool FileNameIsValid
        {
            get
            {
                return this.imageSaver.FileNameIsValid.Value;
            }
        }

    }
}
