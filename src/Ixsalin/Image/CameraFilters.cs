/*
 * Holds one shared AcceptAll filter instance, created once in a static field and returned by the
 * property.
 */
namespace Ixsalin.Image
{
    public static class CameraFilters
    {
        public static ICameraFilter AcceptAll
        {
            get { return acceptAll; }
        }

        private static ICameraFilter acceptAll = new CameraFilterAcceptAll();
    }
}
