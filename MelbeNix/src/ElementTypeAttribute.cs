/*
 * ElementName overrides a type's XML tag and key; Name overrides GetTypeName.
 */
using System;

namespace MelbeNix
{
    public sealed class ElementTypeAttribute : Attribute
    {
        public string Name { get; set; }
  
        public string Description { get; set; }

        public string ElementName { get; set; }
    }
}
