using Ixsalin.Core.VM;

namespace Ixsalin.Image
{
    /// <summary>
    /// View model of a dialog window; it starts hidden until its toggle shows it.
    /// </summary>
    public class IxsalinDialogVM : IxsalinWindowVMBase
    {
        public IxsalinDialogVM(string name)
            : base(name, null, false)
        {
        }
    }
}
