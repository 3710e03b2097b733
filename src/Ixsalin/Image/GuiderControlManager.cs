/*
 * Chooses where guide commands go. A persisted source setting picks no guider, the guide camera's
 * own guider control, or the telescope, and each change repoints a single holder that is handed
 * out as GuideControl. The holder starts pointing at a no-op guider, so it is usable before any
 * source is picked.
 */
#region using

using System.IO;
using Ixsalin.Core;

#endregion

namespace Ixsalin.Image
{
    public class GuiderControlManager : BaseListener, IGuiderControlManager
    {
        public GuiderControlManager(string settingsDir, ICamera2 guideCamera, ITelescope telescope)
        {
            this.guideCamera = guideCamera;
            this.telescope = telescope;

            this.emptyGuider = new GuiderControlEmpty();
            this.guideControl = new GuiderControlHolder();
            this.guideControl.Set(this.emptyGuider);

            this.Type = new SmartHandler<GuiderControlSource>(GuiderControlSource.None);
            this.ChooseTelescope = telescope.ChooseTelescope;

            // Each change of source rebinds the holder; values outside the three known sources
            // leave it unchanged.
            this.AddListen(this.Type, () => this.OnSourceChanged(), false);

            // Registers this object with a settings file named GuiderManager.txt in settingsDir.
            this.AddSaveFile(this,
                Path.Combine(settingsDir, "GuiderManager.txt"), true);
        }

        private void OnSourceChanged()
        {
            DebugReporter.WriteMessage("GuiderControlManager - SourceChanged");
            switch (this.Type.Value)
            {
                case GuiderControlSource.None:
                    this.guideControl.Set(this.emptyGuider);
                    break;
                case GuiderControlSource.Camera:
                    // The camera's guider control is read at the moment of the change and not
                    // tracked afterwards.
                    this.guideControl.Set(this.guideCamera.GuiderControl);
                    break;
                case GuiderControlSource.Telescope:
                    DebugReporter.WriteMessage("GuiderControlManager - SourceChanged - TELESCOPE !!");
                    // The telescope object itself acts as the guider control.
                    this.guideControl.Set(this.telescope);
                    break;
                default:
                    break;
            }
        }

        public ISetableSmartHandler<GuiderControlSource> Type { get; private set; }

        public ISmartAction ChooseTelescope { get; private set; }

        /// <summary>
        /// Always the same holder instance, whatever the source.
        /// </summary>
        public IGuiderControl GuideControl
        {
            get { return this.guideControl; }
        }

        public ISetableSmartHandler<ITelescope> SelectedTelescope
        {
            get { return Ixsalin.Core.SmartHandler.EmptySetable<ITelescope>(); }
        }

        public IArray<ITelescope> Telescopes
        {
            get { return SimpleArray<ITelescope>.Empty; }
        }

        private GuiderControlEmpty emptyGuider;
        private ICamera2 guideCamera;
        private ITelescope telescope;
        private GuiderControlHolder guideControl;
    }
}
