// Stand-in for ObjCRuntime.Class (Xamarin.Mac, macOS only): finds the managed class registered
// with the runtime under a name, from the [Register] attributes of the loaded assemblies.
using System;
using System.Linq;
using System.Reflection;
using Foundation;

namespace ObjCRuntime
{
    public class Class
    {
        /// <summary>
        /// The class registered as <paramref name="name"/>, searched in the entry assembly first,
        /// or null.
        /// </summary>
        public static Type Lookup(string name)
        {
            Assembly entry = Assembly.GetEntryAssembly();
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == entry ? 0 : 1);
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in GetTypes(assembly))
                {
                    var register = type.GetCustomAttribute<RegisterAttribute>(false);
                    if (register != null && (register.Name ?? type.Name) == name)
                    {
                        return type;
                    }
                }
            }

            return null;
        }

        internal static Type[] GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types whose dependencies are not loadable are left out.
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
