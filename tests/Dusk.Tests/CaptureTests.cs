using System;
using System.Collections.Generic;
using System.Linq;
using Dusk.Core.VM;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Xamarin.Forms;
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
        public void SetupTabFilterWheelFocuserAndGuiderChoicesShowTheirPickers()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                ImagerManagerVM main = program.ViewModel.CameraWindowVM.SetupTab.MainCameraImagerManagerVM;
                ImagerManagerVM guide = program.ViewModel.CameraWindowVM.SetupTab.GuideCameraImagerManagerVM;
                program.RunOnMainLoop(() =>
                {
                    Assert.False(main.ShowGuider);
                    Assert.True(guide.ShowGuider);

                    Item<ISettingsEditorSimpleEnumItem>(main.FilterWheelSettings, "Type").Value = FilterWheelSource.External;
                    Assert.True(main.ShowFilterWheelDevices);
                    Item<ISettingsEditorSimpleEnumItem>(main.FilterWheelSettings, "Type").Value = FilterWheelSource.Internal;
                    Assert.False(main.ShowFilterWheelDevices);

                    Item<ISettingsEditorSimpleEnumItem>(main.FocuserSettings, "Type").Value = FocuserType.Other;
                    Assert.True(main.ShowChooseFocuser);
                    Item<ISettingsEditorSimpleEnumItem>(main.FocuserSettings, "Type").Value = FocuserType.None;
                    Assert.False(main.ShowChooseFocuser);

                    Item<ISettingsEditorSimpleEnumItem>(guide.GuiderSettings, "Type").Value = GuiderControlSource.Telescope;
                    Assert.True(guide.ShowChooseGuider);
                    Item<ISettingsEditorSimpleEnumItem>(guide.GuiderSettings, "Type").Value = GuiderControlSource.None;
                    Assert.False(guide.ShowChooseGuider);
                });

                // Connected with the camera's own filter wheel, the devices can no longer change.
                Connect(program);
                program.RunOnMainLoop(() =>
                {
                    Assert.True(program.ViewModel.CameraWindowVM.SetupTab.ConnectDisconnectToggle.IsOn.Value);
                    Assert.False(main.CanEdit);
                    Assert.False(guide.CanEdit);
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => program.ViewModel.CameraWindowVM.MainCameraTab.FilterWheel.HasFilterWheel), Timeout);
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
                    foreach (var (id, value) in new[] { ("Width", 400), ("Height", 300), ("X", 100), ("Y", 50) })
                    {
                        Item<ISettingsEditorSmartRangeIntValueItem>(tab.Subframe.Settings, id).Range.Value.Value = value;
                    }
                    Assert.False(program.ViewModel.Camera.Subframe.IsFullFrame.Value);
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

                    tab.Subframe.SetFullFrame.Perform();
                    Assert.True(program.ViewModel.Camera.Subframe.IsFullFrame.Value);
                    Assert.Equal(program.ViewModel.Camera.NmrPixelsX.Value, program.ViewModel.Camera.Subframe.Width.Value.Value);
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
                var bars = new List<double>();
                program.RunOnMainLoop(() =>
                {
                    // The main window's exposure progress bar and download text.
                    Xamarin.Forms.ProgressBar bar = program.MainPage.LogicalChildrenAndSelf().OfType<Xamarin.Forms.ProgressBar>().Single();
                    bar.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == nameof(Xamarin.Forms.ProgressBar.Progress)) bars.Add(bar.Progress);
                    };
                    Xamarin.Forms.Label download = program.MainPage.LogicalChildrenAndSelf().OfType<Xamarin.Forms.Label>().Single(l => l.Text == vm.DownloadPercent);
                    download.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == nameof(Xamarin.Forms.Label.Text)) texts.Add(download.Text);
                    };
                    Item<ISettingsEditorSmartRangeTimeSpanValueItem>(vm.CameraWindowVM.MainCameraTab.ExposureSettings.Settings, "ExposureTime").Range.Value.Value = TimeSpan.FromSeconds(1);
                    vm.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == nameof(DuskAppVM.ExposurePercent)) percents.Add(vm.ExposurePercent);
                    };
                    vm.CameraWindowVM.MainCameraTab.TakeImage.On.Perform();
                });

                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => percents.Any(p => p > 0 && p < 1) && bars.Any(p => p > 0 && p < 1)), Timeout);
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => !vm.CameraWindowVM.MainCameraTab.TakeImage.IsOn.Value && vm.Camera.Status.Value == CameraStatus.Standby), Timeout);
                program.RunOnMainLoop(() =>
                {
                    Assert.Contains(texts, t => t.StartsWith("Downloading"));
                    Assert.Equal("Standby", vm.DownloadPercent);
                    Assert.Equal("Standby", texts.Last());
                    Assert.Equal(0, vm.ExposurePercent);
                    Assert.Equal(0, bars.Last());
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

        [Fact]
        public void CoolingSetPointAndCoolerOnOffShowTemperatureAndPower()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                CoolingControlVM cooling = program.ViewModel.CameraWindowVM.MainCameraTab.Cooling;
                Assert.False(program.RunOnMainLoop(() => cooling.HasCooling));
                Connect(program);
                ICoolingControl control = program.ViewModel.Camera.CoolingControl;
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => cooling.HasCooling && control.Status.Value == ArtemisCoolingStatus.Off), Timeout);
                double ambient = program.RunOnMainLoop(() => control.Temperature.Value);
                Assert.InRange(ambient, 15, 25);

                // The Main Camera tab's cooling panel: its toggle switches the cooler.
                var onOff = program.RunOnMainLoop(() => (IButtonController)DuskProgram.PageOf(program.Window("Camera")).LogicalChildrenAndSelf()
                    .OfType<CoolingControlView>().Single(v => v.BindingContext == cooling).LogicalChildrenAndSelf().OfType<IxsalinToggle>().Single().FindByName<Button>("TheButton"));
                program.RunOnMainLoop(() =>
                {
                    Item<ISettingsEditorSmartRangeIntValueItem>(cooling.Settings, "SetPoint").Range.Value.Value = -10;
                    onOff.SendClicked();
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => control.Status.Value == ArtemisCoolingStatus.Cooling && control.Temperature.Value < ambient - 0.5 && control.Power.Value > 0), Timeout);

                program.RunOnMainLoop(() => onOff.SendClicked());
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => control.Status.Value != ArtemisCoolingStatus.Cooling && control.Power.Value == 0), Timeout);
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void ChoosingAFilterMovesTheWheelAndTheCameraFilterFollows()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                ImagerManagerVM main = program.ViewModel.CameraWindowVM.SetupTab.MainCameraImagerManagerVM;
                program.RunOnMainLoop(() =>
                {
                    Item<ISettingsEditorSimpleEnumItem>(main.FilterWheelSettings, "Type").Value = FilterWheelSource.Internal;
                    Assert.False(main.ShowFilterWheelDevices);
                });
                Connect(program);
                FilterWheelVM filterWheel = program.ViewModel.CameraWindowVM.MainCameraTab.FilterWheel;
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => filterWheel.HasFilterWheel), Timeout);
                // The position row is bound as its view binds it: a list of choices and the chosen one.
                ISettingsEditorItemManager position = program.RunOnMainLoop(() => filterWheel.Settings.Items.OfType<ISettingsEditorItemManager>().Single(i => i.ID == "Position"));
                var choices = (System.Collections.IList)position.GetType().GetProperty("Choices").GetValue(position);
                Assert.True(program.RunOnMainLoop(() => choices.Count) > 2);

                program.RunOnMainLoop(() => position.GetType().GetProperty("Value").SetValue(position, choices[2]));
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => program.ViewModel.Camera.Filter.Value == 2), Timeout);
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void CameraInfoShowsTheMainAndGuideCameras()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                CameraInfoVM info = program.ViewModel.CameraWindowVM.CameraInfoVM;
                // The labels of the Setup tab's camera info, main camera then guide camera.
                Func<List<string>> labels = () => DuskProgram.PageOf(program.Window("Camera")).LogicalChildrenAndSelf()
                    .OfType<Label>().Where(l => l.BindingContext == info).Select(l => l.Text).ToList();
                program.RunOnMainLoop(() =>
                {
                    Assert.Equal("Not Connected", info.MainCameraInfoConnected);
                    Assert.Equal("Status: Not Connected", info.MainCameraInfoStatus);
                    Assert.Equal("Not Connected", info.GuideCameraInfoConnected);
                });

                // Connected alone, the main camera shows in its column and the guide camera not.
                Connect(program);
                program.RunOnMainLoop(() =>
                {
                    Assert.Equal(new[] { "Connected", "Name: " + StandInCamera, "Status: Standby" }, labels().Take(3));
                    Assert.Equal("Not Connected", labels()[5]);
                    program.ViewModel.CameraWindowVM.SetupTab.ConnectDisconnectToggle.Off.Perform();
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => program.ViewModel.CameraWindowVM.SetupTab.CanEditDevices()), Timeout);

                // The mock guide camera of the hidden settings as the guide camera.
                program.RunOnMainLoop(() => Item<ISettingsEditorBoolItem>(program.ViewModel.HiddenSettingsVM.Settings, "AllowMockGuideCamera").Value = true);
                ImagerManagerVM guide = program.ViewModel.CameraWindowVM.SetupTab.GuideCameraImagerManagerVM;
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => guide.CameraDevices.Any(d => d.Name == "MockGuideCamera")), Timeout);
                program.RunOnMainLoop(() => guide.SelectedCamera = guide.CameraDevices.Single(d => d.Name == "MockGuideCamera"));
                Connect(program);
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => info.MainCameraInfoCoolerConnected == "Cooler Connected" && info.GuideCameraInfoConnected == "Connected"), Timeout);
                program.RunOnMainLoop(() =>
                {
                    Assert.Equal("Connected", info.MainCameraInfoConnected);
                    Assert.Equal("Name: " + StandInCamera, info.MainCameraInfoName);
                    Assert.Equal("Status: Standby", info.MainCameraInfoStatus);
                    Assert.StartsWith("Sensor Temp: ", info.MainCameraInfoCoolerTemp);
                    Assert.Equal("Sensor Temp: " + program.ViewModel.Camera.CoolingControl.Temperature.Value, info.MainCameraInfoCoolerTemp);
                    Assert.Equal("Name: " + program.ViewModel.CameraWindowVM.CameraInfoVM.GuideCamera.Name.Value, info.GuideCameraInfoName);
                    Assert.NotEqual("Name: ", info.GuideCameraInfoName);
                    Assert.NotEqual(info.MainCameraInfoName, info.GuideCameraInfoName);
                    Assert.Equal("Status: Standby", info.GuideCameraInfoStatus);
                    Assert.Equal("No Cooler", info.GuideCameraInfoCoolerConnected);
                    Assert.Equal(new[] { "Connected", info.GuideCameraInfoName, "Status: Standby" }, labels().Skip(5).Take(3));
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
            ImagerManagerVM main = program.ViewModel.CameraWindowVM.SetupTab.MainCameraImagerManagerVM;
            DuskProgram.WaitFor(() => program.RunOnMainLoop(() => main.CameraDevices.Count > 1), Timeout);
            program.RunOnMainLoop(() =>
            {
                main.SelectedCamera = main.CameraDevices.Single(d => d.Name == StandInCamera);
                program.ViewModel.CameraWindowVM.SetupTab.ConnectDisconnectToggle.On.Perform();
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
