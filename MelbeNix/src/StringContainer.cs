/*
 * Holds a string that Coerce normalizes on each assignment. It trims surrounding whitespace,
 * optionally caps the length through Common.TrimLength, and optionally forces invariant upper or
 * lower case. The node is activatable when its text is a valid absolute URI; OnValueChanged
 * re-raises CanActivate so that flag stays current. GetWords splits the text lazily on spaces and
 * newlines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing System.String values.
    /// </summary>
    [ElementType(Name = "String", ElementName = "String")]
    public class StringContainer : Container<string>, IActivatable
    {
        #region Enums

        public enum Casing
        {
            Mixed,
            Upper,
            Lower,
        }

        #endregion

        #region Fields
        /// <summary>
        /// Applied only to non-empty text; Mixed leaves the case unchanged.
        /// </summary>
        private Casing m_casing;
        /// <summary>
        /// A negative value, such as the -1 used by the value-only constructors, means no length
        /// limit; zero or more is passed to TrimLength.
        /// </summary>
        private int m_maxLength;
        #endregion

        #region Construction

        public StringContainer()
            : this(null)
        {
        }

        public StringContainer(string value)
            : this(Casing.Mixed, -1, value)
        {
        }

        public StringContainer(int maxLength)
            : this(Casing.Mixed, maxLength, null)
        {
        }

        public StringContainer(int maxLength, string value)
            : this(Casing.Mixed, maxLength, value)
        {
        }

        public StringContainer(Casing casing, int maxLength, string value)
            : base(StaticConverters.String, Coerce)
        {
            // Both settings must be assigned before UpdateValue, because Coerce reads them.
            m_casing = casing;
            m_maxLength = maxLength;

            // coerce
            UpdateValue(value);
        }

        protected override void OnValueChanged(string oldValue)
        {
            base.OnValueChanged(oldValue);

            // CanActivate is derived from Value, so its change notification is raised here.
            OnPropertyChanged("CanActivate");
        }

        static string Coerce(Container<string> container, string oldValue, string newValue)
        {
            if (string.IsNullOrEmpty(newValue)) {

                // Null and empty strings pass through unchanged, with no trimming, limit or casing
                // applied.
                return newValue;
            }

            // Trimming comes first, so the length limit counts only the trimmed text.
            newValue = newValue.Trim();

            var self = container as StringContainer;

            if (self.m_maxLength >= 0) {

                newValue = Solratra.Common.TrimLength(newValue, self.m_maxLength);
            }

            if (self.m_casing == Casing.Upper) {

                // Invariant casing gives the same result whatever the current culture.
                newValue = newValue.ToUpperInvariant();
            }
            else if (self.m_casing == Casing.Lower) {

                newValue = newValue.ToLowerInvariant();
            }

            return newValue;
        }
        #endregion

        public bool CanActivate {
            get {
                return Common.IsValidAbsoluteUri(this.Value);
            }
        }

        public ProcessStartInfo GetActivatableInfo()
        {
            // Passes the raw text as the target to start, so call this only when CanActivate is
            // true.
            return new ProcessStartInfo(this.Value);
        }

        /// <summary>
        /// Enumerates all words by space or newline.
        /// </summary>
        public IEnumerable<string> GetWords()
        {
            // Yields nothing for null or empty text. Only ' ' and '\n' split words, so tabs remain
            // inside a word; a trailing '\r' is removed by Trim.
            if (!string.IsNullOrEmpty(this.Value)) {

                // add each word
                var i = 0;

                do {

                    // Searches from i onward. For example, in "a b\nc": k=1 gives "a", then k=3
                    // gives "b", then k=-1 gives "c".
                    var k = this.Value.IndexOfAny(new char[] { ' ', '\n' }, i);

                    if(k != -1) {

                        var word = this.Value.Substring(i, k - i).Trim();
                        i = k+1;

                        // Consecutive separators produce empty pieces, and these are skipped here.
                        if(!string.IsNullOrEmpty(word)) {

                            yield return word;
                        }
                    }
                    else {

                        var word = this.Value.Substring(i).Trim();
                        // k is -1 here, so this ends the loop after the last word.
                        i = k;
                        
                        if(!string.IsNullOrEmpty(word)) {

                            yield return word;
                        }
                    }

                } while (i != -1);
            }
        }

        public static implicit operator StringContainer(string value)
        {
            return new StringContainer(value);
        }

        public static explicit operator string(StringContainer node)
        {
            return node.Value;
        }
    }
}
