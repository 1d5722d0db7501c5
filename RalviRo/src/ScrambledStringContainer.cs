/*
 * Holds a string in a node container whose conversion goes through ScrambledStringConverter; the
 * parameterless constructor starts with a null value.
 */
using System;
using Solratra;
using MelbeNix;
namespace RalviRo
{
    [ElementType(Name="Scrambled String", ElementName="ScrambledString")]
    public sealed class ScrambledStringContainer : Container<String>
    {
        public ScrambledStringContainer() : this(null)
        {
        }

        public ScrambledStringContainer(String value)
            : base(new ScrambledStringConverter(), value)
		{
		}
    }
}
