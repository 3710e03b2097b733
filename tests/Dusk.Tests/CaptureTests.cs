using System;
using System.Collections.Generic;
using System.Linq;
using Dusk.Core.VM;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;
using Xunit;

namespace Dusk.Tests
{
    public class CaptureTests
    {
        internal const string StandInCamera = "Ixsalin 414ex Sim";
        internal static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        [Fact]
        public void SetupTabListsTheStandInCameraConnectsAndDisconnects()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                SetupTabVM setup = program.ViewModel.CameraWindowVM.SetupTab;
                Assert.True(program.RunOnMainLoop(() => setup.CanEditDevices()));
                Assert.Contains(StandInCamera, program.RunOnMainLoop(() => setup.MainCameraImagerManagerVM.CameraDevices.Select(d => d.Name).ToList()));

                Connect(program);
                program.RunOnMainLoop(() =>
                {
                    Assert.Equal(StandInCamera, program.ViewModel.Camera.Name.Value);
                    Assert.Equal(CameraStatus.Standby, program.ViewModel.Camera.Status.Value);
                    Assert.False(setup.MainCameraImagerManagerVM.CanEdit);
                    setup.ConnectDisconnectToggle.Off.Perform();
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => program.ViewModel.Camera.Status.Value == CameraStatus.NotConnected), Timeout);
                Assert.True(program.RunOnMainLoop(() => setup.MainCameraImagerManagerVM.CanEdit));
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void AutoConnectSettingConnectsOnTheNextStart()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                // The camera connected last is the one connected on the next start.
                Connect(program);
                program.RunOnMainLoop(() => Item<ISettingsEditorBoolItem>(program.ViewModel.AdvancedWindowVM.AdvancedSettings, "AutoConnect").Value = true);
            }
            finally
            {
                program.Stop();
            }

            DuskProgram again = DuskProgram.Start(program.DataFolder);
            try
            {
                DuskProgram.WaitFor(() => again.RunOnMainLoop(() => again.ViewModel.Camera.Status.Value == CameraStatus.Standby), Timeout);
                Assert.Equal(StandInCamera, again.RunOnMainLoop(() => again.ViewModel.Camera.Name.Value));
            }
            finally
            {
                again.Stop();
            }
        }

        [Fact]
        public void MainCameraTabTakesASingleImageWithItsExposureBinningAndSubframe()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                Connect(program);
                MainCameraTabVM tab = program.ViewModel.CameraWindowVM.MainCameraTab;
                var images = new List<IRawImage>();
                program.RunOnMainLoop(() =>
                {
                    Item<ISettingsEditorSmartRangeTimeSpanValueItem>(tab.ExposureSettings.Settings, "ExposureTime").Range.Value.Value = TimeSpan.FromMilliseconds(100);
                    Item<ISettingsEditorSmartRangeIntValueItem>(tab.ExposureSettings.Settings, "Binning").Range.Value.Value = 2;
                    ISubframe subframe = program.ViewModel.Camera.Subframe;
                    subframe.Set(100, 50, 400, 300);
                    program.ViewModel.Camera.ImageGenerated.Updated += images.Add;
                    tab.TakeImage.On.Perform();
                });

                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => images.Count == 1 && !tab.TakeImage.IsOn.Value), Timeout);
                program.RunOnMainLoop(() =>
                {
                    IRawImage image = images[0];
                    Assert.Equal(2, image.Details.XBin);
                    Assert.Equal(2, image.Details.YBin);
                    Assert.Equal(200, image.Details.Width);
                    Assert.Equal(150, image.Details.Height);
                    Assert.Equal(CameraStatus.Standby, program.ViewModel.Camera.Status.Value);
                    Assert.Equal("Standby", program.ViewModel.DownloadPercent);
                    Assert.Equal(0, program.ViewModel.ExposurePercent);
                });
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void ProgressAndDownloadTextFollowTheCamera()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                Connect(program);
                DuskAppVM vm = program.ViewModel;
                var percents = new List<double>();
                var texts = new List<string>();
                program.RunOnMainLoop(() =>
                {
                    Item<ISettingsEditorSmartRangeTimeSpanValueItem>(vm.CameraWindowVM.MainCameraTab.ExposureSettings.Settings, "ExposureTime").Range.Value.Value = TimeSpan.FromSeconds(1);
                    vm.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == nameof(DuskAppVM.ExposurePercent)) percents.Add(vm.ExposurePercent);
                        if (e.PropertyName == nameof(DuskAppVM.DownloadPercent)) texts.Add(vm.DownloadPercent);
                    };
                    vm.CameraWindowVM.MainCameraTab.TakeImage.On.Perform();
                });

                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => percents.Any(p => p > 0 && p < 1)), Timeout);
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => !vm.CameraWindowVM.MainCameraTab.TakeImage.IsOn.Value && vm.Camera.Status.Value == CameraStatus.Standby), Timeout);
                program.RunOnMainLoop(() =>
                {
                    Assert.Contains(texts, t => t.StartsWith("Downloading"));
                    Assert.Equal("Standby", vm.DownloadPercent);
                    Assert.Equal(0, vm.ExposurePercent);
                });
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void ContinuousImagesRunUntilStopped()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                Connect(program);
                MainCameraTabVM tab = program.ViewModel.CameraWindowVM.MainCameraTab;
                int count = 0;
                program.RunOnMainLoop(() =>
                {
                    Item<ISettingsEditorSmartRangeTimeSpanValueItem>(tab.ExposureSettings.Settings, "ExposureTime").Range.Value.Value = TimeSpan.FromMilliseconds(50);
                    program.ViewModel.Camera.ImageGenerated.Updated += i => count++;
                    tab.LoopExposure.On.Perform();
                    Assert.Equal(CameraExposureMode.LiveStream, program.ViewModel.Camera.ExposureMode.Value);
                    tab.TakeImage.On.Perform();
                });

                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => count >= 3), Timeout);
                Assert.True(program.RunOnMainLoop(() => tab.TakeImage.IsOn.Value));
                program.RunOnMainLoop(() => tab.TakeImage.Off.Perform());
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => program.ViewModel.Camera.Status.Value == CameraStatus.Standby), Timeout);
                int stoppedAt = program.RunOnMainLoop(() => count);
                // A stopped run takes no more images.
                System.Threading.Thread.Sleep(300);
                Assert.Equal(stoppedAt, program.RunOnMainLoop(() => count));
                program.RunOnMainLoop(() =>
                {
                    tab.LoopExposure.Off.Perform();
                    Assert.Equal(CameraExposureMode.SingleImage, program.ViewModel.Camera.ExposureMode.Value);
                });
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void TakingAnImageWithNoCameraConnectedTakesNone()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                MainCameraTabVM tab = program.ViewModel.CameraWindowVM.MainCameraTab;
                program.RunOnMainLoop(() =>
                {
                    Assert.Equal(CameraStatus.NotConnected, program.ViewModel.Camera.Status.Value);
                    Assert.False(tab.TakeImage.On.CanPerform.Value);
                    tab.TakeImage.On.Perform();
                });
                program.RunOnMainLoop(() =>
                {
                    Assert.False(tab.TakeImage.IsOn.Value);
                    Assert.Equal(CameraStatus.NotConnected, program.ViewModel.Camera.Status.Value);
                    Assert.Equal("Standby", program.ViewModel.DownloadPercent);
                });
            }
            finally
            {
                program.Stop();
            }
        }

        /// <summary>
        /// Chooses the stand-in camera as the main camera on the Setup tab and connects.
        /// </summary>
        internal static void Connect(DuskProgram program)
        {
            program.RunOnMainLoop(() =>
            {
                SetupTabVM setup = program.ViewModel.CameraWindowVM.SetupTab;
                setup.MainCameraImagerManagerVM.SelectedCamera = setup.MainCameraImagerManagerVM.CameraDevices.Single(d => d.Name == StandInCamera);
                setup.ConnectDisconnectToggle.On.Perform();
            });
            DuskProgram.WaitFor(() => program.RunOnMainLoop(() => program.ViewModel.Camera.Status.Value == CameraStatus.Standby), Timeout);
        }

        /// <summary>
        /// Takes one image from the Main camera tab and waits until it is shown.
        /// </summary>
        internal static void TakeImage(DuskProgram program, TimeSpan exposure)
        {
            MainCameraTabVM tab = program.ViewModel.CameraWindowVM.MainCameraTab;
            bool filtered = false;
            SimpleHandler<IPreFilteredImage> onImage = i => filtered = i.Image != null;
            program.RunOnMainLoop(() =>
            {
                Item<ISettingsEditorSmartRangeTimeSpanValueItem>(tab.ExposureSettings.Settings, "ExposureTime").Range.Value.Value = exposure;
                program.ViewModel.MainImageFilter.PreFilterImage.Updated += onImage;
                tab.TakeImage.On.Perform();
            });
            DuskProgram.WaitFor(() => program.RunOnMainLoop(() => filtered && !tab.TakeImage.IsOn.Value), Timeout);
            program.RunOnMainLoop(() => program.ViewModel.MainImageFilter.PreFilterImage.Updated -= onImage);
        }

        internal static T Item<T>(SettingsEditor editor, string id) where T : class
        {
            return editor.Items.OfType<T>().Single(i => ((ISettingsEditorItemManager)i).ID == id);
        }
    }

    static class SetupTabVMTestExtender
    {
        public static bool CanEditDevices(this SetupTabVM setup)
        {
            return setup.MainCameraImagerManagerVM.CanEdit && setup.GuideCameraImagerManagerVM.CanEdit;
        }
    }
}
