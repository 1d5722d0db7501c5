/*
 * A message item with no members beyond those of Item.
 */
using MelbeNix;
using Solratra;

namespace RalviRo
{
    public class ServiceMessage : Item
    {
        public ServiceMessage() { }
    }
}
