/*
 * Stores an identifier as text wrapped in braces, while exposing the bare identifier through
 * ContainedValue and ToString. Coerce filters every assignment: it extracts a candidate from the
 * input and optionally narrows it with a case-insensitive pattern. It then stores the bare form as
 * a side effect and returns the braced form. Any input that yields nothing leaves both the value
 * and ContainedValue null.
 */
using System;
using System.Text.RegularExpressions;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// Represents a unique identifier using a human defined string.
    /// </summary>
    public abstract class Reference : Container<string>
    {
        #region Fields
        /// <summary>
        /// Optional pattern that Coerce uses to narrow the extracted text; a null or empty pattern
        /// skips that step.
        /// </summary>
        private string m_pattern;

        #endregion

        #region Construction

        public Reference()
            : this(null, null)
        {
        }

        public Reference(string value, string pattern)
            : base(StaticConverters.String, Coerce)
        {
            // Must be set before UpdateValue, because Coerce reads it on that first assignment.
            m_pattern = pattern;

            UpdateValue(value);
        }

        static string Coerce(Container<string> c, string oldValue, string newValue)
        {
            if (string.IsNullOrEmpty(newValue)) {

                ((Reference)c).ContainedValue = null;
                return null;
            }

            var self = c as Reference;
            // The leftmost match wins. "{xy}" gives "xy" from group 1; "ab{xy}" gives "ab" from
            // group 2, since the brace-free run starts first.
            var r = new Regex(@"{([^{}]+)}|([^{}]+)");
            var m = r.Match(newValue);

            if (m.Success) {

                if (!string.IsNullOrEmpty(m.Groups[1].Value)) {

                    newValue = m.Groups[1].Value;
                }
                else {

                    newValue = m.Groups[2].Value;
                }

                // Keeps only the part the pattern matched. For example, the pattern "[a-z]+" turns
                // "ab12" into "ab"; no match, or an exception while matching, yields null.
                if (!string.IsNullOrEmpty(newValue) && !string.IsNullOrEmpty(self.m_pattern)) {

                    r = new Regex(self.m_pattern, RegexOptions.IgnoreCase);
                    
                    try {

                        m = r.Match(newValue);
                    }
                    catch {

                        m = null;
                    }

                    if (m != null && m.Success) {

                        newValue = m.Value;
                    }
                    else {

                        newValue = null;
                    }
                }
            }
            else {

                newValue = null;
            }

            // Set before returning, because the base stores only the braced string.
            self.ContainedValue = newValue;

            if (newValue == null) {

                return null;
            }

            // For example, "xy" is stored as "{xy}" while ContainedValue stays "xy".
            return "{" + newValue + "}";
        }

        #endregion

        public string ContainedValue { get; private set; }

        public override string ToString()
        {
            return this.ContainedValue;
        }
    }
}
