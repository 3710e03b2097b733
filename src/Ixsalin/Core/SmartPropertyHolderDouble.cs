/*
 * Binds the smart handler holder to double, parsing XML text with Double.TryParse in the current
 * culture.
 */
using System.Reflection;

using System;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderDouble : SmartPropertyHolderBase<double>, IPropertyHolder
    {
        public SmartPropertyHolderDouble(PropertyInfo propertyInfo) : base(propertyInfo, Double.TryParse)
        {
        }
    }
}
