using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Dusk.DuskXamarin.Mac;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.IxsalinXamarin.Mac.IxsalinINDI;
using Ixsalin.Image.Tests;
using Xunit;

namespace Ixsalin.IxsalinXamarin.Mac.Tests
{
    /// <summary>
    /// The focuser and the guider through the INDI client, joined as the program joins them
    /// (ComponentFactoryMac hands the client's managers to the imagers), against the INDI server's
    /// simulators: indiserver -p 7624 indi_simulator_telescope indi_simulator_focus. INDI_PORT
    /// names another port.
    /// </summary>
    public class INDITests : IDisposable
    {
        static readonly int Port = int.TryParse(Environment.GetEnvironmentVariable("INDI_PORT"), out int port) ? port : 7624;

        readonly TestTimingHelper timing = new TestTimingHelper();
        readonly IxsalinINDIClient client;
        readonly ComponentFactoryMac factory;

        public INDITests()
        {
            client = new IxsalinINDIClient(timing, "");
            factory = new ComponentFactoryMac(client);
        }

        public void Dispose()
        {
            client.Disconnect();
        }

        [Fact]
        public void ConnectListsTheSimulatorsAndDisconnectEndsTheReadThread()
        {
            ConnectToServer();
            Assert.True(client.Connected);
            IFocuserManager focusers = factory.CreateFocuserManager(timing, "");
            IGuiderControlManager guiders = factory.CreateGuiderControlManager(timing, null, "");
            WaitForDevice(focusers.Focusers, "Focuser Simulator");
            WaitForDevice(guiders.Telescopes, "Telescope Simulator");

            Thread readThread = (Thread)typeof(IxsalinINDIClient).GetField("readThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
            Assert.True(readThread.IsAlive);
            client.Disconnect();
            Assert.False(client.Connected);
            Assert.True(readThread.Join(5000), "The read thread still runs after Disconnect");
        }

        [Fact]
        public void ConnectToAPortWithNoServerFails()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Assert.False(client.Connect("127.0.0.1", freePort));
            Assert.False(client.Connected);
        }

        [Fact]
        public void FocuserMovesToAPositionAndByStepsAsTheServerReports()
        {
            ConnectToServer();
            IFocuserManager manager = factory.CreateFocuserManager(timing, "");
            manager.SelectedFocuser.Value = WaitForDevice(manager.Focusers, "Focuser Simulator");
            IFocuser focuser = manager.Focuser;
            focuser.Connection.ConnectToggle.Toggle.Perform();
            WaitFor(() => focuser.IsConnected() && focuser.TargetPosition.Max.Value > 1, 20, "the focuser to connect and report its range");

            // A small absolute move, toward the middle of the range.
            int start = focuser.Position.Value;
            int target = start < focuser.TargetPosition.Max.Value / 2 ? start + 150 : start - 150;
            focuser.GoToPosition(target);
            WaitFor(() => focuser.Position.Value == target, 30, "the focuser to reach " + target + " from " + start);

            // One step outward, then one step inward, as the range arrows do.
            focuser.TargetPosition.GoForward.Perform();
            int outward = focuser.TargetPosition.Value.Value;
            Assert.True(outward > target);
            focuser.SetPosition.Perform();
            WaitFor(() => focuser.Position.Value == outward, 30, "the focuser to step outward to " + outward);

            focuser.TargetPosition.GoBack.Perform();
            Assert.Equal(target, focuser.TargetPosition.Value.Value);
            focuser.SetPosition.Perform();
            WaitFor(() => focuser.Position.Value == target, 30, "the focuser to step inward to " + target);
        }

        [Fact]
        public void GuiderSendsATimedPulseAndMotionThatTheServerAcknowledges()
        {
            ConnectToServer();
            using (var watch = new ServerWatch(Port))
            {
                IGuiderControlManager manager = factory.CreateGuiderControlManager(timing, null, "");
                manager.SelectedTelescope.Value = WaitForDevice(manager.Telescopes, "Telescope Simulator");
                IGuiderControl guider = manager.GuideControl;
                IDeviceConnection connection = ((ITelescope)guider).Connection;
                connection.ConnectToggle.Toggle.Perform();
                WaitFor(() => IDeviceConnectionExtender.IsConnected(connection), 30, "the telescope to connect");

                guider.PulseGuide(GuideDirection.North, 200);
                // The server takes the pulse (Busy) and reports it done (Idle).
                WaitFor(() => watch.Saw("setNumberVector", "TELESCOPE_TIMED_GUIDE_NS", "Busy"), 20, "the server to take the north pulse");
                WaitFor(() => watch.Saw("setNumberVector", "TELESCOPE_TIMED_GUIDE_NS", "Idle"), 20, "the server to end the north pulse");

                guider.Guide(GuideDirection.West);
                WaitFor(() => watch.Saw("setSwitchVector", "TELESCOPE_MOTION_WE", "Busy"), 20, "the server to start the west motion");
                guider.StopGuiding();
                WaitFor(() => watch.Saw("setSwitchVector", "TELESCOPE_ABORT_MOTION", "Ok") && watch.Saw("setSwitchVector", "TELESCOPE_MOTION_WE", "Idle"), 20, "the server to stop the motion");
            }
        }

        void ConnectToServer()
        {
            Assert.True(client.Connect("127.0.0.1", Port), "No INDI server on port " + Port + ": start indiserver -p " + Port + " indi_simulator_telescope indi_simulator_focus");
        }

        T WaitForDevice<T>(IArray<T> devices, string name)
        {
            WaitFor(() => devices.Any(d => d.ToString() == name), 20, name + " to be listed");
            return devices.First(d => d.ToString() == name);
        }

        /// <summary>
        /// Runs timing cycles until the condition holds; fails naming what did not happen.
        /// </summary>
        void WaitFor(Func<bool> done, int seconds, string what)
        {
            Assert.True(timing.CycleUntil(done, seconds * 1000), "Timed out waiting for " + what);
        }

        /// <summary>
        /// Timing helper whose cycles the test runs, as the program's timer runs them: each cycle runs
        /// the actions queued for it, then every repeat whose time has come.
        /// </summary>
        /// <summary>
        /// A second connection to the server that keeps what the server sends, to see the server's
        /// answers to what the client sent.
        /// </summary>
        class ServerWatch : IDisposable
        {
            readonly TcpClient tcp;
            readonly StringBuilder received = new StringBuilder();
            readonly Thread reader;

            public ServerWatch(int port)
            {
                tcp = new TcpClient("127.0.0.1", port);
                byte[] ask = Encoding.UTF8.GetBytes("<getProperties version=\"1.7\"/>");
                tcp.GetStream().Write(ask, 0, ask.Length);
                reader = new Thread(Read) { IsBackground = true };
                reader.Start();
            }

            void Read()
            {
                byte[] buffer = new byte[32768];
                try
                {
                    int n;
                    while ((n = tcp.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                    {
                        lock (received)
                        {
                            received.Append(Encoding.UTF8.GetString(buffer, 0, n));
                        }
                    }
                }
                catch (Exception) { }
            }

            /// <summary>
            /// Whether the server sent the property of the telescope simulator in the given state.
            /// </summary>
            public bool Saw(string message, string property, string state)
            {
                lock (received)
                {
                    return Regex.IsMatch(received.ToString(), "<" + message + "\\s+device=\"Telescope Simulator\"\\s+name=\"" + property + "\"\\s+state=\"" + state + "\"");
                }
            }

            public void Dispose()
            {
                tcp.Close();
            }
        }
    }
}
