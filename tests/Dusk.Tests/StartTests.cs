using System;
using System.IO;
using System.Linq;
using AppKit;
using CoreGraphics;
using Dusk.Core.VM;
using Dusk.DuskXamarin.Mac;
using Ixsalin.Core.Control;
using Xamarin.Forms;
using Xunit;

namespace Dusk.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsWithMainPageAndEveryWindowThenStops()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                Assert.True(program.MainWindow.IsVisible);
                Assert.Same(program.MainPage, DuskProgram.PageOf(program.MainWindow));
                DuskAppVM vm = program.ViewModel;
                Assert.NotNull(vm);

                AssertWindow<CameraWindow>(program, "Camera", vm.CameraWindowVM);
                AssertWindow<GuideWindow>(program, "Guide", vm.GuideVM);
                AssertWindow<AboutWindow>(program, "About", vm.AboutWindowVM);
                AssertWindow<AdvancedWindow>(program, "Advanced", vm.AdvancedWindowVM);
                AssertWindow<SaveWindow>(program, "Save", vm.SaveWindowVM);
                AssertWindow<DisplayWindow>(program, "Main Display Settings", vm.DisplayWindowVM);
                AssertWindow<DisplayWindow>(program, "Guide Display Settings", vm.GuideDisplayWindowVM);
                AssertWindow<GuidePulseWindow>(program, "Guide Pulse", vm.CameraWindowVM.GuideTab.GuidePulseVM);
                AssertWindow<GuideInfoWindow>(program, "Guide Info", vm.CameraWindowVM.GuideTab.GuideInfoVM);
                Assert.Equal(9, program.Windows.Count);

                // On a first start the camera window shows.
                Assert.True(program.Window("Camera").IsVisible);
            }
            finally
            {
                program.Stop();
            }

            // The quit wrote the window positions.
            Assert.True(File.Exists(Path.Combine(program.SettingsFolder, "mainWindowPosition.txt")));
        }

        [Fact]
        public void SettingsAndWindowPositionsWrittenOnStopAreReadOnNextStart()
        {
            DuskProgram program = DuskProgram.Start();
            bool aboutShown = program.Window("About").IsVisible;
            try
            {
                program.RunOnMainLoop(() =>
                {
                    Bool(program.ViewModel.AdvancedWindowVM.AdvancedSettings, "ShowHFR").Value = true;
                    ExposureTime(program).Range.Value.Value = TimeSpan.FromSeconds(5);
                    program.ViewModel.AboutWindowVM.ShowHideToggle.Toggle.Perform();
                    program.Window("Guide").SetFrame(new CGRect(40, 50, 640, 480), true);
                });
                Assert.Equal(!aboutShown, program.Window("About").IsVisible);
            }
            finally
            {
                program.Stop();
            }

            DuskProgram again = DuskProgram.Start(program.DataFolder);
            try
            {
                again.RunOnMainLoop(() =>
                {
                    Assert.True(Bool(again.ViewModel.AdvancedWindowVM.AdvancedSettings, "ShowHFR").Value);
                    Assert.Equal(TimeSpan.FromSeconds(5), ExposureTime(again).Range.Value.Value);
                    Assert.Equal(!aboutShown, again.ViewModel.AboutWindowVM.ShowHideToggle.IsOn.Value);
                    Assert.Equal(!aboutShown, again.Window("About").IsVisible);
                    Assert.Equal(new CGRect(40, 50, 640, 480), again.Window("Guide").Frame);
                });
            }
            finally
            {
                again.Stop();
            }
        }

        static void AssertWindow<TPage>(DuskProgram program, string title, object viewModel) where TPage : Page
        {
            NSWindow window = program.Window(title);
            TPage page = Assert.IsType<TPage>(DuskProgram.PageOf(window));
            Assert.Same(viewModel, page.BindingContext);
            Assert.NotNull(viewModel);
        }

        static ISettingsEditorSmartRangeTimeSpanValueItem ExposureTime(DuskProgram program)
        {
            return program.ViewModel.CameraWindowVM.MainCameraTab.ExposureSettings.Settings.Items
                .OfType<ISettingsEditorSmartRangeTimeSpanValueItem>().Single(i => i.ID == "ExposureTime");
        }

        static ISettingsEditorBoolItem Bool(SettingsEditor editor, string id)
        {
            return editor.Items.OfType<ISettingsEditorBoolItem>().Single(i => i.ID == id);
        }
    }
}
