/*
 * Holds a nullable TimeSpan, converted to and from text by the shared NullableTimeSpan converter.
 * Conversion operators let a TimeSpan? be assigned directly and cast back out. Its display text
 * comes from Common.ToLongString.
 */
using System;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing System.TimeSpan values.
    /// </summary>
    [ElementType(Name = "TimeSpan", ElementName = "TimeSpan")]
    public sealed class TimeSpanContainer : Container<TimeSpan?>
    {
        public TimeSpanContainer()
            : base(StaticConverters.NullableTimeSpan)
        {
        }

        public TimeSpanContainer(TimeSpan? value)
            : base(StaticConverters.NullableTimeSpan, value)
        {
        }

        public static implicit operator TimeSpanContainer(TimeSpan? value)
        {
            return new TimeSpanContainer(value);
        }

        public static explicit operator TimeSpan?(TimeSpanContainer node)
        {
            return node.Value;
        }

        public override string ToString()
        {
            // The nullable value is passed to ToLongString as is, null included.
            return Solratra.Common.ToLongString(this.Value);
        }
    }
}
