using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Core.Tests
{
    public class SocketTests
    {
        [Fact]
        public void BlockingSocketConnectsAgainWhenTheServerClosesAndStopClosesIt()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var socket = new ClientSocketBlocking();
            try
            {
                socket.Start("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                Accept(listener).Close();

                using (TcpClient again = Accept(listener))
                {
                    socket.Stop();
                    again.ReceiveTimeout = 10000;
                    Assert.Equal(0, again.GetStream().Read(new byte[1], 0, 1));
                }
            }
            finally
            {
                socket.Shutdown();
                listener.Stop();
            }
        }

        private static TcpClient Accept(TcpListener listener)
        {
            Task<TcpClient> accept = listener.AcceptTcpClientAsync();
            Assert.True(accept.Wait(TimeSpan.FromSeconds(10)), "the socket did not connect");
            return accept.Result;
        }
    }
}
