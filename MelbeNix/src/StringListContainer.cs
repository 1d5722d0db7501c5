/*
 * Observable list of strings, where ListContainer converts each item to and from text with the
 * shared String converter.
 */
using System;
using System.Collections.Generic;
using Solratra;

namespace MelbeNix
{
    [ElementType(Name = "String List", ElementName = "StringList")]
    public sealed class StringListContainer : ListContainer<string>
    {
        public StringListContainer()
            : base(StaticConverters.String)
        {
        }
    }
}
