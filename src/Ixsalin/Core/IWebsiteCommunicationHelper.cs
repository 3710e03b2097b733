namespace Ixsalin.Core
{
    /// <summary>
    /// Communicates with a website.
    /// </summary>
    public interface IWebsiteCommunicationHelper
    {
        /// <summary>
        /// Make a request.
        /// </summary>
        /// <param name="uriExtension">Extension to the address.</param>
        /// <returns>Lines of the response.</returns>
        IArray<string> MakeRequest(string uriExtension);
    }
}
