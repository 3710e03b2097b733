// Stand-in for AppKit.NSWindowStyle (Xamarin.Mac, macOS only): the style mask of a window.
using System;

namespace AppKit
{
    [Flags]
    public enum NSWindowStyle : ulong
    {
        Borderless = 0,
        Titled = 1 << 0,
        Closable = 1 << 1,
        Miniaturizable = 1 << 2,
        Resizable = 1 << 3
    }
}
