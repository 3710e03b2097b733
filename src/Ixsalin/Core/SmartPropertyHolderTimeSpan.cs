/*
 * Binds the smart handler holder to TimeSpan, parsing XML text with TimeSpan.TryParse.
 */
using System.Reflection;

using System;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderTimeSpan : SmartPropertyHolderBase<TimeSpan>, IPropertyHolder
    {
        public SmartPropertyHolderTimeSpan(PropertyInfo propertyInfo) : base(propertyInfo, TimeSpan.TryParse)
        {
        }
    }
}
