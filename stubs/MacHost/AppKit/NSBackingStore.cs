// Stand-in for AppKit.NSBackingStore (Xamarin.Mac, macOS only): how a window buffers its drawing.
namespace AppKit
{
    public enum NSBackingStore : ulong
    {
        Retained = 0,
        Nonretained = 1,
        Buffered = 2
    }
}
