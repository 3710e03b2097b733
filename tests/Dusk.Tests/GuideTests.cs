using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Dusk.Core.VM;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;

namespace Dusk.Tests
{
    /// <summary>
    /// The Guide tab and the Guide, Guide Pulse and Guide Info windows, with the mock guide camera
    /// (the hidden AllowMockGuideCamera setting) as guide camera and the INDI telescope simulator
    /// as the guider that the program's component factory hands out.
    /// </summary>
    public class GuideTests
    {
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        const string TelescopeName = "Telescope Simulator";

        [Fact]
        public void MockGuideCameraTakesAGuideImageCalibratesThroughTheTelescopeAndGuides()
        {
            DuskProgram program = DuskProgram.Start();
            using (var server = new IndiWatcher())
            {
                try
                {
                    GuideTabVM tab = program.ViewModel.CameraWindowVM.GuideTab;
                    ConnectMockGuideCameraAndTelescope(program);

                    program.RunOnMainLoop(() =>
                    {
                        program.ViewModel.CameraWindowVM.GoGuideCameraTab.Toggle.Perform();
                        Assert.True(program.ViewModel.CameraWindowVM.ShowGuideTab);
                        Assert.True(tab.HasGuideCamera);
                        if (!tab.ShowGuideWindow.IsOn.Value)
                        {
                            tab.ShowGuideWindow.Toggle.Perform();
                        }

                        Assert.True(program.Window("Guide").IsVisible);
                        Time(tab.Settings, "ExposureTime").Value.Value = TimeSpan.FromMilliseconds(100);
                        FocusTests.Range(tab.Settings, "CalibrationPulseMS").Value.Value = 100;
                        tab.TakeImage.Toggle.Perform();
                    });

                    var guideImage = new DisplayTests.Painted(program, DuskProgram.PageOf(program.Window("Guide")).FindByName<ImageControl>("GuideImageControl").FindByName<SKCanvasView>("MainCanvas"));

                    // The guide exposure is shown in the Guide window, and a guide star is picked.
                    DuskProgram.WaitFor(() => program.RunOnMainLoop(() => !tab.TakeImage.IsOn.Value), Timeout);
                    DuskProgram.WaitFor(() => program.RunOnMainLoop(() => program.ViewModel.GuideVM.ImageFilter.Bitmap.Value != null), Timeout);
                    DuskProgram.WaitFor(() => guideImage.Read(b => DisplayTests.Greys(b).Count(g => g > 0)) > 1000, Timeout);
                    program.RunOnMainLoop(() =>
                    {
                        Assert.Equal(640, program.ViewModel.GuideVM.ImageFilter.PreFilter.Value.Width());
                        Assert.True(tab.Calibrate.Toggle.CanPerform.Value);
                        Assert.False(tab.AutoGuide.Toggle.CanPerform.Value);
                        tab.Calibrate.Toggle.Perform();
                        Assert.True(tab.ShowCalibrationProgress);
                    });

                    // Calibration pulses each direction through the telescope.
                    DuskProgram.WaitFor(() => program.RunOnMainLoop(() => !tab.Calibrate.IsOn.Value), TimeSpan.FromSeconds(90));
                    Assert.Contains("TIMED_GUIDE_N", server.Pulses);
                    Assert.Contains("TIMED_GUIDE_S", server.Pulses);
                    Assert.Contains("TIMED_GUIDE_E", server.Pulses);
                    Assert.Contains("TIMED_GUIDE_W", server.Pulses);

                    GuideInfoVM info = tab.GuideInfoVM;
                    program.RunOnMainLoop(() =>
                    {
                        Assert.False(tab.ShowCalibrationProgress);
                        Assert.True(tab.AutoGuide.Toggle.CanPerform.Value);
                        if (!tab.ShowGuideInfo.IsOn.Value)
                        {
                            tab.ShowGuideInfo.Toggle.Perform();
                        }

                        Assert.True(program.Window("Guide Info").IsVisible);
                        info.AutoGuide.Toggle.Perform();
                        Assert.True(tab.AutoGuide.IsOn.Value);
                    });

                    // Guiding measures the star each frame; its errors fill the Guide Info graphs.
                    DuskProgram.WaitFor(() => program.RunOnMainLoop(() =>
                        Points(info.GraphNS) >= 3 && Points(info.GraphWE) >= 3), Timeout);
                    program.RunOnMainLoop(() =>
                    {
                        info.AutoGuide.Toggle.Perform();
                        Assert.False(tab.AutoGuide.IsOn.Value);
                        Assert.True(tab.TakeImage.Toggle.CanPerform.Value);
                    });
                }
                finally
                {
                    program.Stop();
                }
            }
        }

        [Fact]
        public void GuidePulseWindowSendsManualPulsesToTheTelescope()
        {
            DuskProgram program = DuskProgram.Start();
            using (var server = new IndiWatcher())
            {
                try
                {
                    GuidePulseVM pulse = program.ViewModel.CameraWindowVM.GuideTab.GuidePulseVM;
                    ConnectMockGuideCameraAndTelescope(program);
                    program.RunOnMainLoop(() =>
                    {
                        if (!program.ViewModel.CameraWindowVM.GuideTab.ShowGuidePulse.IsOn.Value)
                        {
                            program.ViewModel.CameraWindowVM.GuideTab.ShowGuidePulse.Toggle.Perform();
                        }

                        Assert.True(program.Window("Guide Pulse").IsVisible);
                        FocusTests.Range(pulse.Settings, "ManualPulseMS").Value.Value = 700;
                        Assert.True(pulse.PulseNorth.Toggle.CanPerform.Value);
                        pulse.PulseNorth.Toggle.Perform();
                        Assert.True(pulse.PulseNorth.IsOn.Value);
                    });
                    DuskProgram.WaitFor(() => program.RunOnMainLoop(() => !pulse.PulseNorth.IsOn.Value), Timeout);
                    program.RunOnMainLoop(() => pulse.PulseWest.Toggle.Perform());
                    DuskProgram.WaitFor(() => program.RunOnMainLoop(() => !pulse.PulseWest.IsOn.Value), Timeout);

                    // The server is shared: other clients' pulses may show too.
                    DuskProgram.WaitFor(() => Sent(server).Contains("TIMED_GUIDE_W 700"), Timeout);
                    Assert.Contains("TIMED_GUIDE_N 700", Sent(server));
                }
                finally
                {
                    program.Stop();
                }
            }
        }

        /// <summary>
        /// Allows the mock guide camera (a hidden setting), connects to the INDI server from the
        /// Camera window, picks the stand-in main camera, the mock guide camera and the telescope
        /// simulator in the Setup tab and connects the equipment.
        /// </summary>
        static void ConnectMockGuideCameraAndTelescope(DuskProgram program)
        {
            program.RunOnMainLoop(() =>
                program.ViewModel.HiddenSettingsVM.Settings.Items.OfType<ISettingsEditorBoolItem>().Single(i => i.ID == "AllowMockGuideCamera").Value = true);
            FocusTests.ConnectIndi(program, "7624");

            SetupTabVM setup = program.ViewModel.CameraWindowVM.SetupTab;
            ImagerManagerVM main = setup.MainCameraImagerManagerVM;
            ImagerManagerVM guide = setup.GuideCameraImagerManagerVM;
            DuskProgram.WaitFor(() => program.RunOnMainLoop(() =>
                main.CameraDevices.Count > 1 &&
                guide.CameraDevices.Any(d => d.Name == "MockGuideCamera") &&
                guide.Telescopes.Any(t => t.ToString() == TelescopeName)), Timeout);
            program.RunOnMainLoop(() =>
            {
                main.SelectedCamera = main.CameraDevices.First(d => d.Name != "None" && d.Name != "MockGuideCamera");
                guide.SelectedCamera = guide.CameraDevices.First(d => d.Name == "MockGuideCamera");
                guide.SelectedTelescope = guide.Telescopes.First(t => t.ToString() == TelescopeName);
                setup.ConnectDisconnectToggle.Toggle.Perform();
            });

            DuskProgram.WaitFor(() => program.RunOnMainLoop(() =>
                program.ViewModel.CameraWindowVM.GuideTab.HasGuideCamera &&
                program.ViewModel.GuideVM.Camera.Name.Value == "Mock Guide Camera" &&
                guide.SelectedTelescope.Connection.IsConnected()), Timeout);
        }

        static string[] Sent(IndiWatcher server)
        {
            return server.Pulses.Zip(server.PulseLengths, (p, ms) => p + " " + ms).ToArray();
        }

        static int Points(Ixsalin.Core.Graph.IGraph graph)
        {
            Ixsalin.Core.IDataSet data = graph.Lines.Single().Data;
            return data == null ? 0 : data.Data.Count;
        }

        static ISmartRangeTimeSpan Time(SettingsEditor editor, string id)
        {
            return editor.Items.OfType<ISettingsEditorSmartRangeTimeSpanValueItem>().Single(i => i.ID == id).Range;
        }

        /// <summary>
        /// A second client of the INDI server that records the timed guide pulses the telescope
        /// simulator is sent, as the server reports them.
        /// </summary>
        sealed class IndiWatcher : IDisposable
        {
            readonly TcpClient client;
            readonly Thread thread;
            readonly List<string> pulses = new List<string>();
            readonly List<double> lengths = new List<double>();
            volatile bool stop;

            public IndiWatcher()
            {
                client = new TcpClient("127.0.0.1", 7624);
                byte[] hello = Encoding.ASCII.GetBytes("<getProperties version=\"1.7\" device=\"" + TelescopeName + "\"/>");
                client.GetStream().Write(hello, 0, hello.Length);
                thread = new Thread(Read) { IsBackground = true };
                thread.Start();
            }

            public IReadOnlyList<string> Pulses
            {
                get { lock (pulses) { return pulses.ToList(); } }
            }

            public IReadOnlyList<double> PulseLengths
            {
                get { lock (pulses) { return lengths.ToList(); } }
            }

            void Read()
            {
                var text = new StringBuilder();
                var buffer = new byte[65536];
                NetworkStream stream = client.GetStream();
                while (!stop)
                {
                    int n;
                    try
                    {
                        n = stream.Read(buffer, 0, buffer.Length);
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    if (n == 0)
                    {
                        return;
                    }

                    text.Append(Encoding.UTF8.GetString(buffer, 0, n));
                    string all = text.ToString();
                    int end = all.LastIndexOf("</setNumberVector>", StringComparison.Ordinal);
                    if (end < 0)
                    {
                        continue;
                    }

                    end += "</setNumberVector>".Length;

                    // A pulse shows as its guide vector turning busy with the pulse's length.
                    foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(all.Substring(0, end),
                        "<setNumberVector[^>]*name=\"TELESCOPE_TIMED_GUIDE_(?:NS|WE)\"[^>]*state=\"Busy\"[^>]*>(.*?)</setNumberVector>",
                        System.Text.RegularExpressions.RegexOptions.Singleline))
                    {
                        foreach (System.Text.RegularExpressions.Match one in System.Text.RegularExpressions.Regex.Matches(m.Groups[1].Value,
                            "<oneNumber name=\"(TIMED_GUIDE_\\w)\">\\s*([\\d.]+)\\s*</oneNumber>"))
                        {
                            double ms = double.Parse(one.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture);
                            if (ms > 0)
                            {
                                lock (pulses)
                                {
                                    pulses.Add(one.Groups[1].Value);
                                    lengths.Add(ms);
                                }
                            }
                        }
                    }

                    text.Remove(0, end);
                }
            }

            public void Dispose()
            {
                stop = true;
                client.Close();
            }
        }
    }
}
