using System;
using System.IO;
using System.Linq;
using AppKit;
using Dusk.Core.VM;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Xamarin.Forms;
using Xunit;

namespace Dusk.Tests
{
    public class WindowTests
    {
        [Fact]
        public void ToolbarTogglesShowAndHideTheirWindowsAndClosingTurnsTheToggleOff()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                DuskAppVM vm = program.ViewModel;
                var toolbar = new (string Title, IxsalinWindowVMBase Window)[]
                {
                    ("Save", vm.SaveWindowVM),
                    ("Camera", vm.CameraWindowVM),
                    ("Main Display Settings", vm.DisplayWindowVM),
                    ("Advanced", vm.AdvancedWindowVM),
                    ("About", vm.AboutWindowVM),
                };
                foreach (var (title, windowVM) in toolbar)
                {
                    NSWindow window = program.Window(title);
                    program.RunOnMainLoop(() =>
                    {
                        ISmartToggle toggle = windowVM.ShowHideToggle;
                        IxsalinToggleImage button = program.MainPage.LogicalChildrenAndSelf().OfType<IxsalinToggleImage>().Single(b => b.Toggle == toggle);
                        Assert.True(button.IsEnabled);
                        Assert.Equal(toggle.IsOn.Value, window.IsVisible);
                        if (toggle.IsOn.Value)
                        {
                            button.Command.Execute(null);
                        }
                        Assert.False(window.IsVisible);
                        Assert.Equal(button.OffImage, ((FileImageSource)button.Source).File);

                        button.Command.Execute(null);
                        Assert.True(toggle.IsOn.Value);
                        Assert.True(window.IsVisible);
                        Assert.Equal(button.OnImage, ((FileImageSource)button.Source).File);

                        button.Command.Execute(null);
                        Assert.False(toggle.IsOn.Value);
                        Assert.False(window.IsVisible);

                        button.Command.Execute(null);
                        window.Close();
                        Assert.False(toggle.IsOn.Value);
                        Assert.False(window.IsVisible);
                        Assert.Equal(button.OffImage, ((FileImageSource)button.Source).File);
                    });
                }
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void AdvancedWindowShowsTheGuideAndFocuserTabsAndAHiddenTabFallsBackToTheMainTab()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                CameraWindowVM camera = program.ViewModel.CameraWindowVM;
                SettingsEditor advanced = program.ViewModel.AdvancedWindowVM.AdvancedSettings;
                program.RunOnMainLoop(() =>
                {
                    // The camera window opens on the Setup tab.
                    Assert.True(camera.ShowSetupTab);
                    Assert.True(camera.ShowGuide);
                    Assert.True(camera.ShowFocuser);

                    camera.GoGuideCameraTab.On.Perform();
                    Assert.True(camera.ShowGuideTab);
                    Assert.False(camera.ShowSetupTab);
                    CaptureTests.Item<ISettingsEditorBoolItem>(advanced, "ShowGuide").Value = false;
                    Assert.False(camera.ShowGuide);
                    Assert.False(camera.ShowGuideTab);
                    Assert.True(camera.ShowMainTab);

                    camera.GoFocuserTab.On.Perform();
                    Assert.True(camera.ShowFocuserTab);
                    CaptureTests.Item<ISettingsEditorBoolItem>(advanced, "ShowFocuser").Value = false;
                    Assert.False(camera.ShowFocuser);
                    Assert.False(camera.ShowFocuserTab);
                    Assert.True(camera.ShowMainTab);

                    // Hiding a tab that is not selected leaves the selection.
                    CaptureTests.Item<ISettingsEditorBoolItem>(advanced, "ShowGuide").Value = true;
                    camera.GoSequencerTab.On.Perform();
                    CaptureTests.Item<ISettingsEditorBoolItem>(advanced, "ShowGuide").Value = false;
                    Assert.True(camera.ShowSequencerTab);
                    Assert.False(camera.ShowMainTab);

                    CaptureTests.Item<ISettingsEditorBoolItem>(advanced, "ShowGuide").Value = true;
                    CaptureTests.Item<ISettingsEditorBoolItem>(advanced, "ShowFocuser").Value = true;
                    Assert.True(camera.ShowGuide);
                    Assert.True(camera.ShowFocuser);
                    camera.GoGuideCameraTab.On.Perform();
                    Assert.True(camera.ShowGuideTab);
                });
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void HiddenSettingsOfferTheMockGuideCameraAndAreKeptForTheNextStart()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                ImagerManagerVM guide = program.ViewModel.CameraWindowVM.SetupTab.GuideCameraImagerManagerVM;
                Assert.DoesNotContain("MockGuideCamera", program.RunOnMainLoop(() => guide.CameraDevices.Select(d => d.Name).ToList()));
                program.RunOnMainLoop(() => CaptureTests.Item<ISettingsEditorBoolItem>(program.ViewModel.HiddenSettingsVM.Settings, "AllowMockGuideCamera").Value = true);
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => guide.CameraDevices.Any(d => d.Name == "MockGuideCamera")), CaptureTests.Timeout);
            }
            finally
            {
                program.Stop();
            }

            DuskProgram again = DuskProgram.Start(program.DataFolder);
            try
            {
                Assert.True(again.RunOnMainLoop(() => CaptureTests.Item<ISettingsEditorBoolItem>(again.ViewModel.HiddenSettingsVM.Settings, "AllowMockGuideCamera").Value));
                ImagerManagerVM guide = again.ViewModel.CameraWindowVM.SetupTab.GuideCameraImagerManagerVM;
                DuskProgram.WaitFor(() => again.RunOnMainLoop(() => guide.CameraDevices.Any(d => d.Name == "MockGuideCamera")), CaptureTests.Timeout);
            }
            finally
            {
                again.Stop();
            }
        }

        [Fact]
        public void AboutWindowShowsTheApiDriverAndProgramVersions()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                AboutWindowVM about = program.ViewModel.AboutWindowVM;
                program.RunOnMainLoop(() =>
                {
                    IArtemisDLL dll = Ixsalin.Core.ArtemisDLL.Direct;
                    Assert.Equal(dll.APIVersion.Value.ToString(), about.APIVersion);
                    Assert.Equal(dll.DLLVersion.Value.ToString(), about.DLLVersion);
                    Assert.NotEqual("0", about.APIVersion);
                    Assert.NotEqual("0", about.DLLVersion);
                    Assert.Equal(Tools.GetApplicationVersionDescription(), about.DuskVersion);

                    var labels = ((Xamarin.Forms.ContentPage)DuskProgram.PageOf(program.Window("About"))).Content
                        .LogicalChildrenAndSelf().OfType<Xamarin.Forms.Label>().Select(l => l.Text).ToList();
                    Assert.Contains(about.APIVersion, labels);
                    Assert.Contains(about.DLLVersion, labels);
                    Assert.Contains(about.DuskVersion, labels);
                });
            }
            finally
            {
                program.Stop();
            }
        }
    }

    static class ElementTestExtender
    {
        public static System.Collections.Generic.IEnumerable<Xamarin.Forms.Element> LogicalChildrenAndSelf(this Xamarin.Forms.Element element)
        {
            yield return element;
            foreach (Xamarin.Forms.Element child in ((Xamarin.Forms.IElementController)element).LogicalChildren)
            {
                foreach (Xamarin.Forms.Element e in child.LogicalChildrenAndSelf())
                {
                    yield return e;
                }
            }
        }
    }
}
