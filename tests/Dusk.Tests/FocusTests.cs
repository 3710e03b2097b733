using System;
using System.Linq;
using Dusk.Core.VM;
using Dusk.DuskXamarin.Mac;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Ixsalin.IxsalinXamarin.Mac.Controls.Graph;
using Xamarin.Forms;
using Xunit;

namespace Dusk.Tests
{
    /// <summary>
    /// The Focus tab of the Camera window against the INDI focuser simulator (indiserver on port
    /// 7624), with the camera driver stand-in as main camera.
    /// </summary>
    public class FocusTests
    {
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        const string FocuserName = "Focuser Simulator";

        [Fact]
        public void FocuserChosenFromTheIndiServerMovesByStepsAndToAPosition()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                CameraWindowVM camera = program.ViewModel.CameraWindowVM;
                ConnectIndi(program, "7624");
                IFocuser focuser = ConnectCameraAndFocuser(program);
                FocuserVM focuserVM = camera.MainFocusTab.Focuser;

                program.RunOnMainLoop(() =>
                {
                    camera.GoFocuserTab.Toggle.Perform();
                    Assert.True(camera.ShowFocuserTab);
                    Assert.True(camera.ShowFocusMain);
                    Assert.True(focuserVM.HasFocuser);
                    // The guide focus sub-tab shows the same INDI focuser.
                    camera.GoFocusGuide.Toggle.Perform();
                    Assert.True(camera.ShowFocusGuide);
                    Assert.False(camera.ShowFocusMain);
                    Assert.True(camera.GuideFocusTab.Focuser.HasFocuser);
                    camera.GoFocusMain.Toggle.Perform();
                    Assert.True(camera.ShowFocusMain);
                });

                int start = program.RunOnMainLoop(() => focuser.Position.Value);
                ISmartRangeInt target = Range(focuserVM.Settings, "TargetPosition");
                IxsalinButton setPosition = FindAll<IxsalinButton>(DuskProgram.PageOf(program.Window("Camera")))
                    .First(b => b.Text == "Set Position" && b.BindingContext == focuserVM);

                // One step out, with the up arrow of the target position and the Set Position button.
                SmartRangeIntControl targetControl = FindAll<SmartRangeIntControl>(DuskProgram.PageOf(program.Window("Camera"))).First(c => c.SmartRangeInt == target);
                int step = program.RunOnMainLoop(() =>
                {
                    Tap(targetControl.FindByName<IxsalinButtonImage>("upButton"));
                    ((IButtonController)setPosition).SendClicked();
                    return target.Value.Value - start;
                });
                Assert.True(step > 0);
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => focuser.Position.Value) == start + step, Timeout);

                // One step in.
                program.RunOnMainLoop(() =>
                {
                    Tap(targetControl.FindByName<IxsalinButtonImage>("downButton"));
                    ((IButtonController)setPosition).SendClicked();
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => focuser.Position.Value) == start, Timeout);

                // To a position typed in.
                int to = start - 2 * step;
                program.RunOnMainLoop(() =>
                {
                    target.Value.Value = to;
                    focuserVM.SetPosition.Perform();
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => focuser.Position.Value) == to, Timeout);
                program.RunOnMainLoop(() => Assert.Equal(to.ToString(), Label(focuserVM.Settings, "Position")));

                // Disconnect from the server in the Camera window, and connect again: the
                // focuser is told to disconnect through the server as the program quits.
                CameraWindow page = (CameraWindow)DuskProgram.PageOf(program.Window("Camera"));
                program.RunOnMainLoop(() =>
                {
                    Button connect = ConnectButton(page);
                    ((IButtonController)connect).SendClicked();
                    Assert.Equal("Connect", connect.Text);
                    Assert.Equal("Disconnected", page.FindByName<Label>("INDIClientError").Text);
                });
                ConnectIndi(program, "7624");
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void AutofocusRunsItsVCurveAndEndsAtItsBestPosition()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                FocusTabVM tab = program.ViewModel.CameraWindowVM.MainFocusTab;
                ConnectIndi(program, "7624");
                IFocuser focuser = ConnectCameraAndFocuser(program);
                IAutoFocuser autoFocuser = tab.AutoFocuser;

                // The sweep starts from a known position, over a subframe round one star of the
                // stand-in's field, at sensor (740, 348).
                program.RunOnMainLoop(() =>
                {
                    Range(tab.Focuser.Settings, "TargetPosition").Value.Value = 50000;
                    tab.Focuser.SetPosition.Perform();
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => focuser.Position.Value) == 50000, Timeout);
                program.RunOnMainLoop(() =>
                {
                    program.ViewModel.CameraWindowVM.GoFocuserTab.Toggle.Perform();
                    Range(tab.Subframe.Settings, "Width").Value.Value = 40;
                    Range(tab.Subframe.Settings, "Height").Value.Value = 40;
                    Range(tab.Subframe.Settings, "X").Value.Value = 720;
                    Range(tab.Subframe.Settings, "Y").Value.Value = 328;
                    Range(tab.AutoFocuserSettings.Settings, "NmrPosition").Value.Value = 5;
                    Range(tab.AutoFocuserSettings.Settings, "Range").Value.Value = 100;
                    autoFocuser.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(100);
                    autoFocuser.AutoFocusType.Value = AutoFocusType.Auto;
                    Assert.True(tab.ShowGraph);
                    // Autofocus waits for a first image.
                    Assert.False(tab.StartStopAutoFocus.Toggle.CanPerform.Value);
                    tab.TakeImage.Toggle.Perform();
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => tab.StartStopAutoFocus.Toggle.CanPerform.Value), Timeout);

                // The tab's progress bar, as the run moves it.
                var bars = new System.Collections.Generic.List<double>();
                int start = program.RunOnMainLoop(() =>
                {
                    ProgressBar bar = FindAll<ProgressBar>(DuskProgram.PageOf(program.Window("Camera"))).Single(b => b.BindingContext == tab);
                    bar.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == nameof(ProgressBar.Progress)) bars.Add(bar.Progress);
                    };
                    tab.StartStopAutoFocus.Toggle.Perform();
                    Assert.True(tab.ShowProgress);
                    return focuser.Position.Value;
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => !tab.StartStopAutoFocus.IsOn.Value), Timeout);

                AutoFocusViewer graph = FindAll<AutoFocusViewer>(DuskProgram.PageOf(program.Window("Camera")))
                    .First(v => v.AutoFocuser == autoFocuser);
                int best = program.RunOnMainLoop(() =>
                {
                    Assert.All(bars, p => Assert.InRange(p, 0, 1));
                    Assert.Contains(bars, p => p > 0 && p < 1);
                    Assert.Equal(bars.OrderBy(p => p), bars);
                    Assert.Equal(1, bars.Last());
                    // One point for each of the five positions the sweep stopped at.
                    int[] positions = autoFocuser.FocusVCurvePoints.Select(p => (int)p.FocusPosition).ToArray();
                    Assert.Equal(50000, start);
                    Assert.Equal(new[] { 49950, 49970, 49990, 50010, 50030 }, positions);
                    // Half flux radii of the one star, in pixels.
                    Assert.All(autoFocuser.FocusVCurvePoints, p => Assert.InRange(p.Value, 0.5, 10));
                    Assert.Equal(5, graph.Graph.Lines.Single().Data.Data.Count);
                    // The fitted V-curve's best position, within the focuser's range; when no fit
                    // is found the HFR reads zero and the focuser goes back to where it started.
                    if (autoFocuser.HFR.Value == 0)
                    {
                        return start;
                    }

                    return Math.Max(focuser.TargetPosition.Min.Value, Math.Min(focuser.TargetPosition.Max.Value, Equation.ClosestInt(autoFocuser.VCurveResult.C)));
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => focuser.Position.Value) == best, Timeout);
                // The focuser stays there.
                System.Threading.Thread.Sleep(500);
                Assert.Equal(best, program.RunOnMainLoop(() => focuser.Position.Value));
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void IndiConnectToAPortWithNoServerFails()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                CameraWindow page = (CameraWindow)DuskProgram.PageOf(program.Window("Camera"));
                Button connect = ConnectButton(page);
                program.RunOnMainLoop(() =>
                {
                    page.FindByName<Entry>("INDIPort").Text = "1";
                    ((IButtonController)connect).SendClicked();
                    Label status = page.FindByName<Label>("INDIClientError");
                    Assert.Equal("Failed to Connect", status.Text);
                    Assert.Equal(Color.Red, status.TextColor);
                    Assert.Equal("Connect", connect.Text);
                    // An empty port box fails the same way.
                    page.FindByName<Entry>("INDIPort").Text = "";
                    ((IButtonController)connect).SendClicked();
                    Assert.Equal("Failed to Connect", status.Text);
                    // Only the empty focuser is offered.
                    Assert.DoesNotContain(program.ViewModel.CameraWindowVM.SetupTab.MainCameraImagerManagerVM.Focusers, f => f.ToString() == FocuserName);
                });
            }
            finally
            {
                program.Stop();
            }
        }

        [Fact]
        public void AutofocusWithNoFocuserCannotStart()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                FocusTabVM tab = program.ViewModel.CameraWindowVM.MainFocusTab;
                CaptureTests.Connect(program);
                program.RunOnMainLoop(() =>
                {
                    tab.AutoFocuser.AutoFocusType.Value = AutoFocusType.Auto;
                    tab.AutoFocuser.ExposureTime.Value.Value = TimeSpan.FromMilliseconds(100);
                    tab.TakeImage.Toggle.Perform();
                });
                DuskProgram.WaitFor(() => program.RunOnMainLoop(() => !tab.TakeImage.IsOn.Value), Timeout);
                program.RunOnMainLoop(() =>
                {
                    Assert.False(tab.Focuser.HasFocuser);
                    Assert.False(tab.StartStopAutoFocus.Toggle.CanPerform.Value);
                    tab.StartStopAutoFocus.Toggle.Perform();
                    Assert.False(tab.StartStopAutoFocus.IsOn.Value);
                    Assert.False(tab.ShowProgress);
                });
            }
            finally
            {
                program.Stop();
            }
        }

        /// <summary>
        /// Types the port into the Camera window's INDI row and clicks Connect.
        /// </summary>
        internal static void ConnectIndi(DuskProgram program, string port)
        {
            CameraWindow page = (CameraWindow)DuskProgram.PageOf(program.Window("Camera"));
            Button connect = ConnectButton(page);
            program.RunOnMainLoop(() =>
            {
                page.FindByName<Entry>("INDIPort").Text = port;
                ((IButtonController)connect).SendClicked();
                Assert.Equal("Established Connection", page.FindByName<Label>("INDIClientError").Text);
                Assert.Equal("Disconnect", connect.Text);
            });
        }

        internal static Button ConnectButton(CameraWindow page)
        {
            Entry port = page.FindByName<Entry>("INDIPort");
            return ((StackLayout)port.Parent).Children.OfType<Button>().Single();
        }

        /// <summary>
        /// Picks the simulator focuser and the stand-in camera for the main imager in the Setup
        /// tab and connects the equipment.
        /// </summary>
        static IFocuser ConnectCameraAndFocuser(DuskProgram program)
        {
            ImagerManagerVM main = program.ViewModel.CameraWindowVM.SetupTab.MainCameraImagerManagerVM;
            DuskProgram.WaitFor(() => program.RunOnMainLoop(() => main.Focusers.Any(f => f.ToString() == FocuserName)), Timeout);
            program.RunOnMainLoop(() => main.SelectedFocuser = main.Focusers.First(f => f.ToString() == FocuserName));
            CaptureTests.Connect(program);
            IFocuser focuser = FocuserOf(program);
            // The focuser's position and limits come from the server once it is connected.
            DuskProgram.WaitFor(() => program.RunOnMainLoop(() => focuser.Connection.IsConnected() && focuser.TargetPosition.Max.Value > 1), Timeout);
            return focuser;
        }

        static IFocuser FocuserOf(DuskProgram program)
        {
            return program.ViewModel.CameraWindowVM.SetupTab.MainCameraImagerManagerVM.SelectedFocuser;
        }

        internal static ISmartRangeInt Range(SettingsEditor editor, string id)
        {
            return editor.Items.OfType<ISettingsEditorSmartRangeIntValueItem>().Single(i => i.ID == id).Range;
        }

        static string Label(SettingsEditor editor, string id)
        {
            ISettingsEditorItem item = editor.Items.Single(i => i.ID == id);
            return item.GetType().GetProperty("Value").GetValue(item).ToString();
        }

        /// <summary>
        /// A click on an arrow, which the platform passes on only while the arrow is enabled.
        /// </summary>
        static void Tap(IxsalinButtonImage arrow)
        {
            Assert.True(arrow.IsEnabled);
            ImageButton image = FindAll<ImageButton>(arrow).Single();
            image.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(image);
        }

        static System.Collections.Generic.IEnumerable<T> FindAll<T>(Element root) where T : Element
        {
            foreach (Element child in root.LogicalChildren)
            {
                if (child is T found)
                {
                    yield return found;
                }

                foreach (T inner in FindAll<T>(child))
                {
                    yield return inner;
                }
            }
        }
    }
}
