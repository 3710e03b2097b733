/*
 * Runs a TCP server. TryOpen starts a listener on every local address and keeps one asynchronous
 * accept pending, and each accepted connection becomes a ServerClient added to clients under
 * padlock. The repeated Cycle polls every client and drops the ones that have disconnected. Bytes
 * read by any client are re-raised through this socket's BytesReceived, and SendBytes writes the
 * same bytes to all clients. Close stops the listener and closes and forgets every client; the
 * optional app factory gives each new client its own app.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Ixsalin.Core
{
	public class ServerSocket : IxsalinSocketBase, IManageableIxsalinSocket
	{
		private int port;
		private object padlock;

		private TcpListener listener;

		private SimpleArray<ServerClient> clients;

		private IServerClientAppFactory appFactory;

		public ServerSocket(ITimingHelper timing)
			: base(timing)
		{
			listener = null;
			padlock = new object();
			clients = new SimpleArray<ServerClient>();
			AddRepeat(Cycle, string.Format("ServerSocketCycle"));
		}

		public void Close()
		{
			if (IsConnected.Value == false)
			{
				return;
			}

			SetIsConnected(false);

			foreach (var client in clients)
			{
				client.Close();
			}
			clients.Clear();

			listener.Stop();
			listener = null;
		}

		public bool TryOpen(int port)
		{
			// Closing first means reopening on a new port drops the old listener and all its
			// clients.
			Close();
			Console.WriteLine("ServerSocketOpen: {0}", port);
			this.port = port;
			try
			{
				listener = new TcpListener(IPAddress.Any, port);
				listener.Start();
				SetIsConnected(true);
				// Only one accept is outstanding; OnTcpClientFound re-arms it after each
				// connection.
				listener.BeginAcceptTcpClient(OnTcpClientFound, null);
				Console.WriteLine("ServerSocketOpen Success");
				return true;
			}
			catch (Exception ex)
			{
				SetIsConnected(false);
				// Start can fail after the listener is created, so it is stopped before being
				// discarded.
				if (listener != null)
				{
					listener.Stop();
				}
				listener = null;
				CrashReporter.WriteException("ServerSocket-TryOpen", ex);
				Console.WriteLine("ServerSocketOpen Failed");
				return false;
			}
		}

		private void Cycle()
		{
			if (IsConnected.Value == false)
			{
				return;
			}
			try
			{
				lock (padlock)
				{
					foreach (var client in clients)
					{
						client.Cycle();
					}

					// Walking backwards keeps RemoveAt from shifting clients not yet checked.
					for (var n = clients.Count - 1; n >= 0; n--)
					{
						if (clients[n].IsConnected.Value)
						{
							continue;
						}
						// Unsubscribed before removal so a dropped client no longer feeds this
						// socket's BytesReceived.
						clients[n].BytesReceived -= OnClientBytesReceived;
						clients.RemoveAt(n);
						Console.WriteLine("ServerSocket: RemovedClient");
					}
				}
			}
			catch (Exception)
			{
				// ignored
			}
		}

		private void OnTcpClientFound(IAsyncResult ar)
		{
			// Callbacks that arrive once the socket is closed do nothing and do not re-arm the
			// accept.
			if (IsConnected.Value == false)
			{
				return;
			}

			lock (padlock)
			{
				// A local copy keeps this call on the listener it started with, even if the field
				// is cleared.
				var currentListener = listener;
				if (currentListener == null)
				{
					return;
				}
				try
				{
					Console.WriteLine("ServerSocket: FoundClient");
					var client = currentListener.EndAcceptTcpClient(ar);
					if (client != null)
					{
						var holder = clients.Add(new ServerClient(Timing, client, appFactory));
						holder.BytesReceived += OnClientBytesReceived;
						Console.WriteLine("ServerSocket: Client Added:");
					}
				}
				catch (Exception ex)
				{
					CrashReporter.WriteException("ServerSocket-OnTcpClientFound", ex);
				}

				try
				{
					// Re-arming sits in its own try, so a failed EndAcceptTcpClient still leads to
					// waiting for the next client.
					if (IsConnected.Value)
					{
						currentListener.BeginAcceptTcpClient(OnTcpClientFound, null);
					}
				}
				catch (Exception ex)
				{
					CrashReporter.WriteException("ServerSocket-OnTcpClientFound", ex);
				}
			}
		}

		public bool SendBytes(IArray<byte> bytes)
		{
			lock (padlock)
			{
				foreach (var client in clients)
				{
					client.SendBytes(bytes);
				}
			}
			// Returns true whatever each client's write returned.
			return true;
		}

		private void OnClientBytesReceived(IArray<byte> bytes)
		{
			BytesHandlerHelper.FireHandler(BytesReceived, bytes);
		}

		public void SetAppFactory(IServerClientAppFactory appFactory)
		{
			this.appFactory = appFactory;
		}

		public event BytesHandler BytesReceived;

		/// <summary>
		/// One accepted connection. Its Cycle runs from its own repeat and from the server's Cycle,
		/// reads whatever data is available into a buffer sized to the socket's receive buffer, and
		/// sends the one-byte TestBytes once the link has been idle too long.
		/// </summary>
		private class ServerClient : IxsalinSocketBase, IIxsalinSocket
		{
			private static IArray<byte> TestBytes = new RawArray<byte>(new byte[] { 33 });

			private TcpClient client;

			private NetworkStream stream;

			private byte[] readBuffer;

			private Stopwatch activityTimer;

			private IServerClientApp app;

			public ServerClient(ITimingHelper timing, TcpClient client, IServerClientAppFactory appFactory)
				: base(timing)
			{
				this.client = client;
				stream = client.GetStream();
				readBuffer = new byte[client.ReceiveBufferSize];
				activityTimer = Stopwatch.StartNew();
				if (appFactory != null)
				{
					app = appFactory.Create(this);
				}
				AddRepeat(Cycle, "ServerClient-Cycle");
			}

			public void Close()
			{
				Shutdown();
				if (IsConnected.Value == false)
				{
					return;
				}

				if (app != null)
				{
					app.Shutdown();
				}

				client.Close();
				client = null;
				SetIsConnected(false);
			}

			public void Cycle()
			{
				try
				{
					// Keeps IsConnected in step with the TcpClient; a dropped connection closes
					// this client so the server's Cycle removes it.
					if (IsConnected.Value != client.Connected)
					{
						if (client.Connected)
						{
							SetIsConnected(true);
						}
						else
						{
							Close();
						}
					}

					if (IsConnected.Value == false)
					{
						return;
					}

					if (stream.DataAvailable)
					{
						var count = stream.Read(readBuffer, 0, readBuffer.Length);
						if (count > 0)
						{
							activityTimer.Restart();
							// Only the first count bytes of readBuffer are passed on, since the
							// same buffer is used for every read.
							var bytes = new RawArray<byte>(readBuffer, count);
							BytesHandlerHelper.FireHandler(BytesReceived, bytes);
						}
					}

					// Fires only after more than 1000 ms with no read or write, and the send
					// restarts the timer, so an idle link gets about one TestBytes per second.
					if (activityTimer.ElapsedMilliseconds > 1000)
					{
						SendBytes(TestBytes);
					}
				}
				catch (Exception)
				{
					// ignored
				}
			}

			public bool SendBytes(IArray<byte> bytes)
			{
				try
				{
					// Any write failure is reported as false rather than thrown.
					stream.Write(bytes.ToArray(), 0, bytes.Count);
					activityTimer.Restart();
				}
				catch (Exception)
				{
					return false;
				}
				return true;
			}

			public event BytesHandler BytesReceived;
		}
	}
}
