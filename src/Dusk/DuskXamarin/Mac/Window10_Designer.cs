/*
 * Registers Window10 with the Objective-C runtime; it has no outlets to release.
 */
using AppKit;
using Foundation;
using System.CodeDom.Compiler;

namespace Dusk.DuskXamarin.Mac
{
    [Register("Window10"), DesignerGenerated()]
    public partial class Window10
    {
        
        void ReleaseDesignerOutlets()
        {
        }
    }
}
