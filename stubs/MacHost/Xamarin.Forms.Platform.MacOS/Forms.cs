// Stand-in for Xamarin.Forms.Platform.MacOS.Forms (the macOS platform of Xamarin.Forms, which needs
// Xamarin.Mac): Init installs the headless platform that Xamarin.Forms needs before any page is
// made.
namespace Xamarin.Forms.Platform.MacOS
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Installs the platform services (timers and the main-thread dispatcher on the main run
        /// loop, named sizes, hashes), the device information and the system resources.
        /// </summary>
        public static void Init()
        {
            if (IsInitialized)
            {
                return;
            }

            Device.SetIdiom(TargetIdiom.Desktop);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            Device.PlatformServices = new MacPlatformServices();
            Device.Info = new MacDeviceInfo();
            DependencyService.Register<Internals.ISystemResourcesProvider, ResourcesProvider>();
            IsInitialized = true;
        }
    }
}
