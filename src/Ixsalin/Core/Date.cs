using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// A calendar date with no time of day.
    /// </summary>
    public struct Date
    {
        readonly DateTime value;

        public static Date Zero { get { return new Date(DateTime.MinValue); } }

        public Date(DateTime dateTime)
        {
            value = dateTime.Date;
        }

        public DateTime Value { get { return value; } }

        public override string ToString()
        {
            return value.ToString("yyyy-MM-dd");
        }
    }
}
