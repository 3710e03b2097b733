using System;
using System.Linq;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using Ixsalin.Image.Mock;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Ixsalin.Mac;
using Xamarin.Forms;
using Xunit;

namespace Ixsalin.IxsalinXamarin.Mac.Tests
{
    public class BindingControlTests
    {
        [Fact]
        public void SettingsEditorSwitchSetsItsHandlerAndFollowsIt()
        {
            // The display window's editor of the image control settings.
            var settings = new ImageControlSettings();
            var editor = new SettingsEditor(settings, true);
            var viewer = FormsHost.Show(new SettingsEditorViewer(), 400, 300);
            viewer.BindingContext = new { SettingsEditor = editor };
            viewer.SetBinding(SettingsEditorViewer.SettingsProperty, "SettingsEditor");

            ISettingsEditorItem xFlip = editor.Items.First(i => i.ID == "XFlip");
            Switch flipSwitch = viewer.Descendants().OfType<SettingsEditorBoolItemView>().Single(v => v.BindingContext == xFlip).Find<Switch>();

            flipSwitch.IsToggled = true;
            Assert.True(settings.XFlip.Value);
            Assert.False(settings.YFlip.Value);

            settings.XFlip.Value = false;
            Assert.False(flipSwitch.IsToggled);
        }

        [Fact]
        public void SettingsEditorRangeArrowStepsTheCamerasBinning()
        {
            // The exposure settings of a camera, shown by the exposure settings view.
            FormsHost.Start();
            var camera = new GuideCameraMock(new TimingHelperMac(10), string.Empty);
            var view = FormsHost.Show(new ExposureSettingsView(), 400, 600);
            view.BindingContext = new ExposureSettingsVM(camera);

            SmartRangeIntControl binning = view.Descendants().OfType<SettingsEditorSmartRangeIntItemView>()
                .Single(v => ((ISettingsEditorItem)v.BindingContext).ID == "Binning").RangeControl;
            int bin = camera.XBin.Value.Value;

            binning.FindByName<IxsalinButtonImage>("upButton").Tap();
            Assert.Equal(bin + 1, camera.XBin.Value.Value);
            Assert.Equal(bin + 1, camera.YBin.Value.Value);
            Assert.Equal((bin + 1).ToString(), binning.FindByName<Editor>("RangeValue").Text);

            binning.FindByName<Editor>("RangeValue").Text = "4";
            Assert.Equal(4, camera.XBin.Value.Value);
        }

        [Fact]
        public void SubframeViewNarrowsTheSubframeAndItsButtonRestoresTheFullFrame()
        {
            // The camera tab's subframe view of the camera's subframe.
            FormsHost.Start();
            var camera = new GuideCameraMock(new TimingHelperMac(10), string.Empty);
            camera.Connect();
            var view = FormsHost.Show(new SubframeView(), 400, 400);
            view.BindingContext = new SubframeVM(camera.Subframe);
            int width = camera.Subframe.Width.Value.Value;

            SmartRangeIntControl widthControl = view.Descendants().OfType<SettingsEditorSmartRangeIntItemView>()
                .Single(v => ((ISettingsEditorItem)v.BindingContext).ID == "Width").RangeControl;
            widthControl.FindByName<IxsalinButtonImage>("downButton").Tap();
            Assert.Equal(width - 1, camera.Subframe.Width.Value.Value);
            Assert.False(camera.Subframe.IsFullFrame.Value);

            view.Descendants().OfType<IxsalinButtonImage>().Single(b => b.Text == "Set Full Frame").Tap();
            Assert.Equal(width, camera.Subframe.Width.Value.Value);
            Assert.True(camera.Subframe.IsFullFrame.Value);
        }

        [Fact]
        public void ToggleFlipsTheToggleItIsBoundTo()
        {
            // A window's show/hide toggle, as the guide tab binds ShowGuideWindow.
            var window = new IxsalinWindowVMBase("Guide", null, false);
            var toggle = FormsHost.Show(new IxsalinToggle(), 200, 50);
            toggle.BindingContext = window;
            toggle.SetBinding(IxsalinToggle.ToggleProperty, "ShowHideToggle");
            var button = (IButtonController)toggle.FindByName<Button>("TheButton");

            button.SendClicked();
            Assert.True(window.ShowHideToggle.IsOn.Value);
            button.SendClicked();
            Assert.False(window.ShowHideToggle.IsOn.Value);
        }

        [Fact]
        public void ToggleClickPerformsTheActionOnce()
        {
            int starts = 0, stops = 0;
            var startStop = new SmartToggle(() => starts++, "Start", () => stops++, "Stop");
            var toggle = FormsHost.Show(new IxsalinToggle(), 200, 50);
            toggle.Toggle = startStop;
            var button = toggle.FindByName<Button>("TheButton");

            ((IButtonController)button).SendClicked();
            Assert.Equal(1, starts);
            Assert.Equal(0, stops);
            Assert.Equal("Stop", button.Text);

            ((IButtonController)button).SendClicked();
            Assert.Equal(1, starts);
            Assert.Equal(1, stops);
            Assert.Equal("Start", button.Text);
        }

        [Fact]
        public void TimeSpanBoxTakesANumberTooLargeForATimeSpanAsZero()
        {
            // A sequence's delay, typed into its box in seconds.
            FormsHost.Start();
            var delay = SmartRangeTimeSpan.CreateList(CameraExposureDefaults.ExposureValuesWithZero);
            delay.Value.Value = delay.Max.Value;
            var control = FormsHost.Show(new SmartTimeSpanRangeControl(), 200, 50);
            control.SmartRangeTimeSpan = delay;

            control.FindByName<Editor>("textBox").Text = "99999999999999";
            Assert.Equal(TimeSpan.Zero, delay.Value.Value);
        }
    }
}
