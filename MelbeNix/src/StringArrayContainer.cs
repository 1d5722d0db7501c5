using System;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing an array of .NET string instances.
    /// </summary>
    [ElementType(Name = "String Array", ElementName = "StringArray")]
    public sealed class StringArrayContainer : Container<string[]>
    {
        /// <summary>
        /// The whole array is converted as one value by the shared string-array converter; there is
        /// no constructor that takes an initial value.
        /// </summary>
        public StringArrayContainer()
            : base(StaticConverters.StringArray)
        {
        }
    }
}
