/*
 * Keeps a client socket trying to reach one fixed host and port. Cycle is registered with the
 * timing helper for repeated calls, and while the socket is not connected it calls TryOpen at most
 * once a second. nextConnectionAttempt starts at DateTime.MinValue, so the first cycle tries at
 * once.
 */
using System;
using System.Timers;

namespace Ixsalin.Core
{
    public class ClientAppConnection
    {
        public ClientAppConnection(ITimingHelper timing, string host, int port)
        {
            clientSocket = new ClientSocket(timing);

            nextConnectionAttempt = DateTime.MinValue;

            this.host = host;
            this.port = port;

            timing.AddRepeat(Cycle, "ClientAppConnection");
        }

        public void Cycle()
        {
            if (clientSocket.IsConnected.Value)
                return;

            if(DateTime.Now > nextConnectionAttempt)
            {
                clientSocket.TryOpen(host, port);
                nextConnectionAttempt = DateTime.Now.AddSeconds(1);
            }
        }

        #region Public Data(s)

        public IIxsalinSocket Socket { get { return clientSocket; } }

        #endregion

        #region Privates

        ClientSocket clientSocket;
        string host;
        int port;
        DateTime nextConnectionAttempt;
        #endregion
    }
}
