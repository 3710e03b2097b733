namespace Ixsalin.Core
{
    /// <summary>
    /// Application served to a client.
    /// </summary>
    public interface IServerClientApp
    {
        /// <summary>
        /// Shuts down the application.
        /// </summary>
        void Shutdown();
    }

    /// <summary>
    /// Creates applications for clients.
    /// </summary>
    public interface IServerClientAppFactory
    {
        /// <summary>
        /// Create an application for the socket.
        /// </summary>
        IServerClientApp Create(IIxsalinSocket socket);
    }

    /// <summary>
    /// Authorises clients connecting to a service.
    /// </summary>
    public interface IServiceConnectionClientAuthoriser
    {
        /// <summary>
        /// Authorise a connection.
        /// </summary>
        /// <returns>Whether the connection is authorised.</returns>
        bool Authorise(string host, IManageableIxsalinSocket socket);
    }
}
