/*
 * Holds a Solratra DataWeight value, converted through the shared DataWeight converter. Its
 * display text is left entirely to DataWeight's own ToString.
 */
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing Solratra.DataWeight values.
    /// </summary>
    [ElementType(Name = "DataWeight", ElementName = "DataWeight")]
    public sealed class DataWeightContainer : Container<DataWeight>
    {
        public DataWeightContainer()
            : base(StaticConverters.DataWeight)
        {
        }

        public DataWeightContainer(DataWeight value)
            : base(StaticConverters.DataWeight, value)
        {
        }

        public static implicit operator DataWeightContainer(DataWeight value)
        {
            return new DataWeightContainer(value);
        }

        public static explicit operator DataWeight(DataWeightContainer node)
        {
            return node.Value;
        }

        public override string ToString()
        {
            // Formatting is delegated unchanged to the DataWeight value.
            return this.Value.ToString();
        }
    }
}
