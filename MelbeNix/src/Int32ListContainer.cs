/*
 * Observable list of integers, where ListContainer converts each item to and from text with the
 * shared Int32 converter.
 */
using System;
using System.Collections.Generic;
using Solratra;

namespace MelbeNix
{
    [ElementType(Name = "Integer List", ElementName = "Int32List")]
    public sealed class Int32ListContainer : ListContainer<int>
    {
        public Int32ListContainer()
            : base(StaticConverters.Int32)
        {
        }
    }
}
