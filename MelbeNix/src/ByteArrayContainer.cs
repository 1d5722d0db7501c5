/*
 * Holds a byte array whose text form comes from a ByteArrayConverter created for each instance
 * with the chosen format. Constructors without a format use Hex, and those without a value start
 * at null; all of them route through the two-argument constructor.
 */
namespace MelbeNix
{
    [ElementType(Name = "ByteArray", ElementName = "ByteArray")]
    public class ByteArrayContainer : Container<byte[]>
    {
        public ByteArrayContainer()
            : this(Solratra.ByteArrayConverter.Format.Hex, null)
        {
        }

        public ByteArrayContainer(Solratra.ByteArrayConverter.Format format)
            : this(format, null)
        {
        }

        public ByteArrayContainer(byte[] value)
            : this(Solratra.ByteArrayConverter.Format.Hex, value)
        {
        }

        public ByteArrayContainer(Solratra.ByteArrayConverter.Format format, byte[] value)
            : base(new Solratra.ByteArrayConverter(format), value)
        {
        }
    }

}
