// Part of the stand-in for Xamarin.Forms.Platform.MacOS (needs Xamarin.Mac): the system resources
// that every Xamarin.Forms Application asks the platform for. The headless host has none.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
    class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
