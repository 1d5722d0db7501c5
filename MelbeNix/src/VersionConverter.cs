using Solratra;
using System;

namespace MelbeNix
{
    public sealed class VersionConverter : StringConverter<Version>
    {
        public override string ConvertToString(Version value) { return value.ToString(); }
        /// <summary>
        /// The Version(string) constructor throws on malformed text, such as "1" without a minor
        /// part.
        /// </summary>
        public override Version ConvertFromString(string value) { return new Version(value); }
    }
}
