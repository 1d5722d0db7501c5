/*
 * Generic node for an enum-like value type T, where each instance creates its own EnumConverter<T>
 * to turn the value to and from text.
 */
using System;

namespace MelbeNix
{
    public class EnumContainer<T> : Container<T>
        where T : struct, IConvertible
    {
        public EnumContainer()
            : base(new Solratra.EnumConverter<T>())
        {
        }

        public EnumContainer(T value)
            : base(new Solratra.EnumConverter<T>(), value)
        {
        }
    }
}
