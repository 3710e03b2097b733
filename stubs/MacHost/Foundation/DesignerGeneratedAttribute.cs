// Stand-in for the DesignerGenerated marker of the macOS designer files (Xamarin.Mac, macOS only):
// marks a class part written by the interface designer; it has no effect.
using System;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DesignerGeneratedAttribute : Attribute
    {
    }
}
