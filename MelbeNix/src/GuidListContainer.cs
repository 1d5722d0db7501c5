/*
 * Observable list of Guids, where ListContainer converts each item to and from text with the
 * shared Guid converter.
 */
using System;
using System.Collections.Generic;
using Solratra;

namespace MelbeNix
{
    [ElementType(Name = "Guid List", ElementName = "GuidList")]
    public sealed class GuidListContainer : ListContainer<Guid>
    {
        public GuidListContainer()
            : base(StaticConverters.Guid)
        {
        }
    }
}
