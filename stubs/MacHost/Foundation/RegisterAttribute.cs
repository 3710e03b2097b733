// Stand-in for Foundation.RegisterAttribute (Xamarin.Mac, macOS only): the name under which a class
// is registered with the runtime; NSApplication.Main looks the app delegate up by it.
using System;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute()
        {
        }

        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
