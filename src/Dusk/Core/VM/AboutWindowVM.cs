/*
 * Holds the app's Dusk, API and DLL versions as strings. They are read once in the constructor, so
 * later changes to the app's values are not shown.
 */
using Dusk.Core.Model;
using Ixsalin.Core.VM;

namespace Dusk.Core.VM
{
    public class AboutWindowVM : IxsalinWindowVMBase
    {
        public AboutWindowVM(IDuskApp app) : base(string.Empty)
        {
            DuskVersion = app.DuskVersion.Value;
            APIVersion = app.APIVersion.Value.ToString();
            DLLVersion = app.DLLVersion.Value.ToString();
        }

        public string DuskVersion { get; private set; }
        public string APIVersion { get; private set; }
        public string DLLVersion { get; private set; }
    }
}
