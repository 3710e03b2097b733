/*
 * Binds the smart handler holder to DateTime, parsing XML text with DateTime.TryParse in the
 * current culture.
 */
using System.Reflection;

using System;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderDateTime : SmartPropertyHolderBase<DateTime>, IPropertyHolder
    {
        public SmartPropertyHolderDateTime(PropertyInfo propertyInfo) : base(propertyInfo, DateTime.TryParse)
        {
        }
    }
}
