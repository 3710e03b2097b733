/*
 * A polled TCP client. Cycle, registered with AddRepeat, keeps the connected flag in step with the
 * TcpClient and calls TryOpen again with the last host and port while disconnected. It also reads
 * any available bytes into a shared buffer and raises BytesReceived, and it sends a one-byte probe
 * after a second with no activity. TryOpen drops any old client, starts a connect and waits up to
 * 0.2 s on the calling thread. All of Cycle runs inside one try, so an exception silently ends
 * that cycle.
 */
using System;
using System.Net.Sockets;
using System.Linq;
using System.Diagnostics;

namespace Ixsalin.Core
{
    public class ClientSocket : IxsalinSocketBase, IManageableIxsalinSocket
    {
        #region Constructors, Initializations(s)

        public ClientSocket(ITimingHelper timing) : base(timing)
        {
            host = string.Empty;
            port = 0;
            activityTimer = Stopwatch.StartNew();
            AddRepeat(Cycle, "ClientSocket-Cycle");
        }

        #endregion

        #region Public Methods

        public void Close()
        {
            // Does nothing while flagged disconnected, so a client left from a failed attempt
            // stays in place; TryOpen closes such a client separately.
            if (!IsConnected.Value)
                return;

            socket.Close();
            socket = null;
            SetIsConnected(false);
        }

        public void Cycle()
        {
            try
            {
                if (socket == null)
                {
                    if (IsConnected.Value)
                        SetIsConnected(false);

                    return;
                }

                if (IsConnected.Value != socket.Connected)
                {
                    if (socket.Connected)
                        stream = socket.GetStream();
                    SetIsConnected(socket.Connected);
                    if (!IsConnected.Value)
                        Close();
                }

                if (!IsConnected.Value)
                {
                    // host is empty and port is 0 until the first TryOpen, so no reconnect is
                    // tried before then.
                    if (!string.IsNullOrEmpty(host) && port != 0)
                        TryOpen(host, port);
                    
                    return;
                }

                if (stream != null && stream.DataAvailable)
                {
                    // Reads at most the buffer's length; the array handed to handlers covers only
                    // the bytes read. For example, a 12-byte read gives a 12-element array over
                    // readBuffer.
                    var value = stream.Read(readBuffer, 0, readBuffer.Length);
                    if (value > 0)
                    {
                        activityTimer.Restart();
                        var data = new RawArray<byte>(readBuffer, value);
                        BytesHandlerHelper.FireHandler(BytesReceived, data);
                    }
                }

                // If more than 1000 ms pass with no read and no successful send, one '!' byte is
                // written, and a successful write restarts the timer.
                if(activityTimer.ElapsedMilliseconds > 1000)
                    SendBytes(TestBytes);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Each client gets a 10 ms receive timeout and a 1 MiB receive buffer; readBuffer is sized
        /// once from the first client and reused by every later one.
        /// </summary>
        TcpClient CreateSocket()
        {
            var socket = new TcpClient();

            socket.ReceiveTimeout = 10;
            socket.ReceiveBufferSize = 1024 * 1024;

            if (readBuffer == null)
                readBuffer = new byte[socket.ReceiveBufferSize];

            return socket;
        }

        public bool TryOpen(string host, int port)
        {
            System.Console.WriteLine(string.Format("Try Connect {0} {1}", host, port));

            Close();
            SetIsConnected(false);

            this.host = host;
            this.port = port;

            try
            {
                if (socket != null)
                {
                    socket.Close();
                    socket = null;
                }
                socket = CreateSocket();
                var result = socket.BeginConnect(host, port, null, null);
                System.Console.WriteLine("Result: {0}", result.IsCompleted);
                if (result.AsyncState != null)
                    System.Console.WriteLine("State: {0}", result.AsyncState);
                // Blocks the caller for up to 0.2 s. If the connect takes longer, Connected is
                // still false, and the attempt is closed below and retried later.
                result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(0.2));
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("Connect Failed");
                System.Console.WriteLine(e.ToString());
            }

            if (socket != null && socket.Connected)
            {
                System.Console.WriteLine("Connected");
                stream = socket.GetStream();
                SetIsConnected(true);
                return true;
            }

            System.Console.WriteLine("Not Connected");
            // With stream null, SendBytes returns false until a later connect succeeds.
            Close();
            stream = null;
            return false;
        }

        public bool SendBytes(IArray<byte> bytes)
        {
            // Writes the whole array synchronously; any write exception is swallowed and reported
            // as false.
            if (stream == null)
                return false;

            try
            {
                stream.Write(bytes.ToArray(), 0, bytes.Count);
                activityTimer.Restart();
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Public Data(s)

        public string Host { get { return host; } }

        public int Port { get { return port; } }

        #endregion

        #region Handler Implement: BytesHandler BytesReceived

        public event BytesHandler BytesReceived;

        #endregion

        #region Privates

        TcpClient socket = null;
        NetworkStream stream;

        byte[] readBuffer;
        static IArray<byte> TestBytes = new RawArray<byte>(new byte[] { (byte)'!' });
        string host;
        int port;
        Stopwatch activityTimer;
         #endregion
    }
}
