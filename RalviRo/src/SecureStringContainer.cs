/*
 * Holds a System.Security.SecureString in a node container that converts through
 * SecureStringConverter; the parameterless constructor starts with a null value.
 */
using System;
using Solratra;
using MelbeNix;
namespace RalviRo
{
    [ElementType(Name="Secure String", ElementName="SecureString")]
    public sealed class SecureStringContainer : Container<System.Security.SecureString>
    {
        public SecureStringContainer() : this(null)
        {
        }

        public SecureStringContainer(System.Security.SecureString value)
            : base(new SecureStringConverter(), value)
		{
		}
    }
}
