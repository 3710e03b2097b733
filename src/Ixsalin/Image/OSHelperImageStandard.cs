namespace Ixsalin.Image
{
    /// <summary>
    /// The operating system services of a standard desktop platform.
    /// </summary>
    public class OSHelperImageStandard : IOSHelperImage
    {
        private static IOSHelperImage app = new OSHelperImageStandard();

        public static IOSHelperImage App
        {
            get { return app; }
        }
    }
}
