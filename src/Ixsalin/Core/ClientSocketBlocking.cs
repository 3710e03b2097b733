/*
 * Runs a TCP client on its own background thread. Start replaces any running SocketThread with a
 * new one for the given host and port, and points the public IsConnected holder at that thread's
 * flag. The thread loops, trying to connect while disconnected and doing blocking reads while
 * connected, and it raises BytesReceived on the worker thread for each read that returns bytes.
 * Stop only sets a flag that the loop checks between steps. SendBytes writes to the current
 * thread's stream from the caller's thread.
 */
using System;
using System.Net.Sockets;
using System.Linq;
using System.Threading;

namespace Ixsalin.Core
{
    public class ClientSocketBlocking : IManageableIxsalinSocket
    {
        public ClientSocketBlocking()
        {
            isConnected = new SmartHandlerHolder<bool>(false);
        }

        public void Shutdown()
        {
            Stop();
            isConnected.Clear();
        }

        public void Start(string host, int port)
        {
            // Any earlier thread is told to stop first, so only one SocketThread is referenced at
            // a time; the old one may still finish its current read.
            Stop();
            
            socketThread = new SocketThread(host, port, (bytes) =>
            {
                // Runs on the socket thread, so BytesReceived subscribers are called away from the
                // thread that called Start.
                BytesHandlerHelper.FireHandler(BytesReceived, bytes);
            });

            isConnected.SetHandler(socketThread.IsConnected);
        }

        public void Stop()
        {
            isConnected.Clear();

            if (socketThread == null)
                return;

            socketThread.Stop();
            socketThread = null;
        }

        #region Inner Class: Socket Thread

        class SocketThread
        {
            string host;
            int port;
            Action<IArray<byte>> onBytes;

            TcpClient socket = null;
            NetworkStream stream;
            byte[] readBuffer;

            /// <summary>
            /// Written only by the worker thread; other threads read it through IsConnected.
            /// </summary>
            SmartHandlerRWThread<bool> isConnected;

            Thread thread;
            /// <summary>
            /// volatile, so the worker sees a Stop made by another thread on its next loop pass.
            /// </summary>
            volatile bool isRunning;

            public SocketThread(string host, int port, Action<IArray<byte>> onBytes)
            {
                this.port = port;
                this.host = host;
                this.onBytes = onBytes;
                isRunning = true;

                isConnected = new SmartHandlerRWThread<bool>(false);
                thread = new Thread(Thread_Main);
                thread.Start();
            }

            private void Thread_Main()
            {
                while(true)
                { 
                    // isRunning is checked only between steps, so a blocking read or connect wait
                    // finishes before the thread exits and closes its connection.
                    if (!isRunning)
                    {
                        if (socket != null)
                            socket.Close();
                        return;
                    }

                    try
                    {
                        if (isConnected.Value)
                            Thread_ReadData();
                        else
                            Thread_TryToConnect();
                    }
                    catch(Exception e)
                    {
                        CrashReporter.WriteException("ClientSocketBlocking-SocketThread-Thread_Main", e);
                        // A read that failed on a broken link sends the loop back to connecting;
                        // a timeout leaves the socket connected.
                        isConnected.Value = isConnected.Value && socket.Connected;
                    }
                }    
            }

            private void Thread_TryToConnect()
            {
                if (socket != null)
                {
                    socket.Close();
                    socket = null;
                }
                socket = new TcpClient();
                // Once connected, the stream's ReadTimeout of 2000 ms takes the place of this 10
                // ms value, so each read waits up to two seconds before throwing.
                socket.ReceiveTimeout = 10;
                socket.ReceiveBufferSize = 1024 * 1024;

                // Allocated once at 1 MiB, sized from the first client, and reused across
                // reconnects.
                if (readBuffer == null)
                    readBuffer = new byte[socket.ReceiveBufferSize];

                var result = socket.BeginConnect(host, port, null, null);
                System.Console.WriteLine("Result: {0}", result.IsCompleted);
                if (result.AsyncState != null)
                    System.Console.WriteLine("State: {0}", result.AsyncState);
                // Waits at most 0.2 s; a slower connect leaves Connected false, and the next loop
                // pass discards this client and starts again.
                result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(0.2));

                if (socket.Connected)
                {
                    isConnected.Value = true;
                    stream = socket.GetStream();
                    stream.ReadTimeout = 2000;
                }
            }

            private void Thread_ReadData()
            {
                // Blocks until data arrives, the server closes the link (0 bytes) or the 2 s
                // timeout throws.
                var value = stream.Read(readBuffer, 0, readBuffer.Length);
                if (value > 0)
                {
                    var arrayCopied = new RawArray<byte>(readBuffer, value);
                    onBytes(arrayCopied);
                }

                // A dropped socket, or a read of no bytes when the server has closed the link,
                // sends the loop back to connecting.
                isConnected.Value = value > 0 && socket.Connected;
            }

            public void Stop()
            {
                isRunning = false;
            }

            public bool SendBytes(IArray<byte> bytes)
            {
                // Called from other threads. stream is null until the first connect and then keeps
                // the last stream; a write that throws returns false.
                if (stream == null)
                    return false;

                try
                {
                    stream.Write(bytes.ToArray(), 0, bytes.Count);
                }
                catch (System.Exception)
                {
                    return false;
                }
                return true;
            }
            public ISmartHandler<bool> IsConnected { get { return isConnected; } }
        }


        #endregion

        SocketThread socketThread;

        #region Handler Implement: BytesHandler BytesReceived

        public event BytesHandler BytesReceived;

        #endregion

        #region Handler Implement: ISmartHandler<bool> IsConnected

        SmartHandlerHolder<bool> isConnected;

        public ISmartHandler<bool> IsConnected { get { return isConnected; } }

        #endregion

        #region Implements: IIxsalinSocket, IBytesReceiver, IBytesSender

        public bool SendBytes(IArray<byte> bytes)
        {
            // Reads the field once, so a concurrent Stop that nulls it cannot cause a null
            // dereference between the check and the call.
            var s = socketThread;
            if (s == null)
                return false;
            return s.SendBytes(bytes);
        }

        #endregion
    }
}
