using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public interface IImageSettingsDetails
    {
        ISetableSmartHandler<bool> AutoRange { get; }

        ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType { get; }

        ISetableSmartHandler<bool> BoundToRange { get; }

        ISmartRangeDouble NmrSD { get; }

        ISetableSmartHandler<AutoColourBalanceCalculatorType> ColourBalType { get; }

        ISmartRangeInt Saturation { get; }

        ISmartRangeInt Brightness { get; }
    }
}
