/*
 * Holds a System.Version, converted through a VersionConverter created for each instance; the
 * default constructor starts with a null value.
 */
using System;

namespace MelbeNix
{
    [ElementType(Name = "Version", ElementName = "Version")]
    public sealed class VersionContainer : Container<Version>
    {
        public VersionContainer()
            : this(null)
        {
        }

        public VersionContainer(Version value)
            : base(new VersionConverter(), value)
        {
        }
    }
}
