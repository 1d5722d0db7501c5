using System;
using System.Globalization;

namespace Solratra
{
    /// <summary>
    /// A calendar date without a time of day, written as yyyy-MM-dd.
    /// </summary>
    public sealed class Date
    {
        private DateTime m_value;

        public Date(int year, int month, int day)
        {
            m_value = new DateTime(year, month, day);
        }

        public Date(DateTime value)
        {
            // Only the day is kept, so two DateTime values from the same day give equal Dates.
            m_value = value.Date;
        }

        public static Date Parse(string value)
        {
            // Any other shape, such as "2024-1-5", throws FormatException, and null throws
            // ArgumentNullException.
            return new Date(DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return m_value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public override bool Equals(object obj)
        {
            var other = obj as Date;
            return other != null && other.m_value == m_value;
        }

        public override int GetHashCode()
        {
            return m_value.GetHashCode();
        }
    }
}
