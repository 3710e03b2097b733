// Stand-in for AppKit.NSWindowOrderingMode (Xamarin.Mac, macOS only): where a child window is
// ordered relative to its parent.
namespace AppKit
{
    public enum NSWindowOrderingMode : long
    {
        Below = -1,
        Out = 0,
        Above = 1
    }
}
