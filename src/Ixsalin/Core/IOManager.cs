/*
 * Keeps a reference-counted list of client sockets, one entry per host and port pair. GetClient
 * hands back the socket of a matching entry and adds one to its count. Remove takes one away and
 * drops the entry once nothing holds it. A repeating timing callback, registered in the
 * constructor, walks the list on every tick. Each successful GetClient should be balanced by one
 * Remove, or the socket is never closed.
 */
namespace Ixsalin.Core
{
    public class IOManager : IIOManager
    {
        ITimingHelper timing;

        public IOManager(ITimingHelper timing)
        {
            this.timing = timing;
            clients = new SimpleArray<ClientSocketInfo>();
			// The list is created on the line above, so it already exists whenever the registered
			// Cycle callback runs.
			timing.AddRepeat(Cycle, "IOManager");
        }


        class ClientSocketInfo
        {
            public ClientSocketInfo(string host, int port, ClientSocket socket)
            {
                this.host = host;
                this.port = port;
                this.socket = socket;
                // The creator holds the first reference, so a fresh entry starts at one.
                count = 1;
            }

            public void Cycle()
            {

            }

            public void IncrementCount()
            {
                count++;
            }

            /// <summary>
            /// True when the last reference is released; the socket is then closed and shut down.
            /// </summary>
            public bool Dispose()
            {
                // With a count of 2, the first call leaves 1 and returns false, and the socket
                // stays open. The second call reaches 0, closes the socket and returns true.
                if (--count != 0)
                    return false;
                socket.Close();
                socket.Shutdown();
                return true;
            }

            int count;
            string host;
            public string Host
            {
                get
                {
                    return host;
                }
            }
            int port;
            public int Port
            {
                get
                {
                    return port;
                }
            }
            ClientSocket socket;
            public IIxsalinSocket Socket
            {
                get
                {
                    return socket;
                }
            }
        }
        SimpleArray<ClientSocketInfo> clients;
        void Cycle()
        {
            foreach (var client in clients)
            {
                client.Cycle();
            }
        }

        /// <summary>
        /// Linear search on exact host string equality and port. Only the first match is used and
        /// its count is raised. Returns null when no entry matches.
        /// </summary>
        public IIxsalinSocket GetClient(string host, int port)
		{
			foreach (var client in clients)
			{
				if (client.Host != host) { continue; }
				if (client.Port != port) { continue; }
				client.IncrementCount();
				return client.Socket;
			}
			return null;
		}

        /// <summary>
        /// Matches by socket reference. The entry leaves the list only when Dispose reports the
        /// last reference gone. Returning straight after RemoveAt keeps the index from being used
        /// on the shifted list.
        /// </summary>
        public void Remove(IIxsalinSocket socket)
        {
            for (int i = 0; i < clients.Count; i++)
            {
                var client = clients[i];
                if (client.Socket != socket)
                {
                    continue;
                }
                if (client.Dispose())
                {
                    clients.RemoveAt(i);
                }
                return;
            }
        }
    }
}
