/*
 * Binds the smart handler holder to bool, converting XML text with Boolean.TryParse.
 */
using System.Reflection;

using System;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderBool : SmartPropertyHolderBase<bool>, IPropertyHolder
    {
        public SmartPropertyHolderBool(PropertyInfo propertyInfo) : base(propertyInfo, Boolean.TryParse)
        {
        }
    }
}
