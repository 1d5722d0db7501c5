/*
 * Holds a Solratra Date value, converted to and from text by the shared Date converter. The
 * implicit operator lets a Date be assigned directly, and the explicit cast reads it back.
 */
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing Solratra.Date values.
    /// </summary>
    [ElementType(Name = "Date", ElementName = "Date")]
    public sealed class DateContainer : Container<Date>
    {
        public DateContainer()
            : base(StaticConverters.Date)
        {
        }

        public DateContainer(Date value)
            : base(StaticConverters.Date, value)
        {
        }

        public static implicit operator DateContainer(Date value)
        {
            return new DateContainer(value);
        }

        public static explicit operator Date(DateContainer node)
        {
            return node.Value;
        }
    }
}
