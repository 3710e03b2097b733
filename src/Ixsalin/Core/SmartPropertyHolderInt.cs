/*
 * Binds the smart handler holder to int, parsing XML text with Int32.TryParse.
 */
using System.Reflection;

using System;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderInt : SmartPropertyHolderBase<int>, IPropertyHolder
    {
        public SmartPropertyHolderInt(PropertyInfo propertyInfo) : base(propertyInfo, Int32.TryParse)
        {
        }
    }
}
