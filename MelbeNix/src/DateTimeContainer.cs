using System;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing System.DateTime values.
    /// </summary>
    [ElementType(Name = "DateTime", ElementName = "DateTime")]
    public sealed class DateTimeContainer : Container<DateTime?>
    {
        public DateTimeContainer()
            : this(null)
        {
        }

        public DateTimeContainer(DateTime? value)
            : base(StaticConverters.NullableDateTime, Coerce)
        {
            UpdateValue(value);
        }

        /// <summary>
        /// Drops ticks below a whole millisecond: ticks 12,345,678 become 12,340,000. The new
        /// DateTime keeps the Kind of the given one.
        /// </summary>
        static DateTime? Coerce(Container<DateTime?> container, DateTime? oldValue, DateTime? newValue)
        {
            if (!newValue.HasValue) {

                return newValue;
            }

            // truncate to whole milliseconds, since e.g. sql databases in which timestamps are stored
            // do not keep sub-millisecond precision.

            newValue = new DateTime((newValue.Value.Ticks / TimeSpan.TicksPerMillisecond) * TimeSpan.TicksPerMillisecond, newValue.Value.Kind);

            return newValue;
        }

        public static implicit operator DateTimeContainer(DateTime? value)
        {
            return new DateTimeContainer(value);
        }

        public static explicit operator DateTime?(DateTimeContainer node)
        {
            return node.Value;
        }

        public override string ToString()
        {
            if (!this.Value.HasValue) {

                return string.Empty;
            }

            // The "f" format depends on the current culture, so this text is for display only and
            // is not the stored form.
            return this.Value.Value.ToString("f");
        }
    }
}
