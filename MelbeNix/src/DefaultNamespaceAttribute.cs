/*
 * Assembly attribute whose Namespace is read by ElementSerializer.GetNamespace for every type in
 * the assembly.
 */
using System;

[assembly: MelbeNix.DefaultNamespace("urn:melbenix")]

namespace MelbeNix
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class DefaultNamespaceAttribute : Attribute
    {
        public DefaultNamespaceAttribute(string ns)
        {
            this.Namespace = ns;
        }

        public string Namespace { get; private set; }
    }
}
