using System;
using System.Text.RegularExpressions;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// <para>Represents a node that validates input using a regular expression. A replacement string
    /// may be specified in case the expression should be used to normalize the input.</para>
    /// <para>The regex string is case sensitive by default. Use RegexOptions.IgnoreCase for case insensitive.</para>
    /// <para>In addition, a replacement string may be specified. The regular expression is matched against the
    /// input value, and a new string is then constructed from the replacement string, based on which parts of the
    /// original string were matched. For example, capturing an 11 character identifier in a named group and setting
    /// the replacement string to be equal to the group, such as in:</para>
    /// <para>pattern="(?&lt;target&gt;[0-9A-Za-z]{11})" replacement="${target}"</para>
    /// <para>normalizes the input to the identifier alone. Input that does not match is coerced to null.</para>
    /// </summary>
    public class RegexContainer : Container<string>
    {
        #region Fields

        private string m_pattern;
        private string m_replacement;
        private RegexOptions m_options;

        #endregion

        #region Construction

        /// <summary>
        /// Constructs a regex-node with no replacement.
        /// </summary>
        /// <param name="pattern">
        /// A valid regular expression pattern followed by RegexOptions.None.
        /// </param>
        public RegexContainer(string pattern)
            : this(pattern, RegexOptions.None, null)
        {
        }

        /// <summary>
        /// Constructs a regex-node with no replacement.
        /// </summary>
        /// <param name="pattern">A valid regular expression pattern.</param>
        /// <param name="options">RegexOptions options.</param>
        public RegexContainer(string pattern, RegexOptions options)
            : this(pattern, options, null)
        {
        }

        /// <summary>
        /// Constructs a regex-node with a replacement.
        /// </summary>
        /// <param name="pattern">A valid regular expression pattern.</param>
        /// <param name="options">RegexOptions options.</param>
        /// <param name="replacement">See the class description for details.</param>
        public RegexContainer(string pattern, RegexOptions options, string replacement)
            : base(StaticConverters.String, Coerce)
        {
            m_pattern = pattern;
            m_replacement = replacement;
            m_options = options;
        }

        /// <summary>
        /// Runs on every assignment through the base container. Null passes through unchanged;
        /// input that fails the pattern becomes null rather than keeping the old value.
        /// </summary>
        static string Coerce(Container<string> c, string oldValue, string newValue)
        {
            var self = c as RegexContainer;

            if (newValue == null) {

                return null;
            }

            // The pattern is re-parsed on each call using the options given at construction, so
            // RegexOptions.IgnoreCase is the only way to relax case sensitivity. Only the first
            // match is used.
            var match = Regex.Match(newValue, self.m_pattern, self.m_options);

            if (match.Success) {

                // Without a replacement the stored value is just the matched substring, so text
                // around the match is dropped: pattern "[0-9]+" turns "ab123cd" into "123".
                if (self.m_replacement == null) {

                    return match.Value;
                }

                // Result expands group references such as ${target} against this match only, so
                // the stored value is the expanded replacement string alone.
                return match.Result(self.m_replacement);
            }

            return null;
        }
        #endregion
    }
}
