/*
 * Holds a System.Type, converted to and from text by the shared Type converter. The implicit
 * operator lets a Type be assigned directly, and the explicit cast reads it back.
 */
using System;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing .NET type-specific values.
    /// </summary>
    [ElementType(Name = "Type", ElementName = "Type")]
    public sealed class TypeContainer : Container<Type>
    {
        public TypeContainer()
            : base(StaticConverters.Type)
        {
        }

        public TypeContainer(Type value)
            : base(StaticConverters.Type, value)
        {
        }

        public static implicit operator TypeContainer(Type value)
        {
            return new TypeContainer(value);
        }

        public static explicit operator Type(TypeContainer node)
        {
            return node.Value;
        }
    }
}
