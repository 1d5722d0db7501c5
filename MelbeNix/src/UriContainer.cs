/*
 * Holds a Uri that Coerce checks on every assignment. The Uri must fit the required kind and, when
 * a scheme is set, use that scheme; any failing value is stored as null rather than keeping the
 * previous one. The node is activatable only for absolute URIs. OnValueChanged re-raises
 * CanActivate whenever the value changes.
 */
using Solratra;
using System.Diagnostics;

namespace MelbeNix
{
    /// <summary>
    /// A node representing System.Uri values.
    /// </summary>
    [ElementType(Name = "Uri", ElementName = "Uri")]
    public class UriContainer : Container<System.Uri>, IActivatable
    {
        #region Fields

        /// <summary>
        /// Absolute admits only absolute URIs, Relative admits only relative ones, and
        /// RelativeOrAbsolute admits both.
        /// </summary>
        private System.UriKind m_kind;
        /// <summary>
        /// A null or empty scheme disables the scheme check.
        /// </summary>
        private string m_scheme;
        #endregion

        #region Construction

        public UriContainer()
            : this(null)
        {
        }

        public UriContainer(System.Uri value)
            : this(value, null, System.UriKind.RelativeOrAbsolute)
        {
        }

        public UriContainer(System.Uri value, string scheme, System.UriKind kind)
            : base(StaticConverters.Uri, Coerce)
        {
            // Both settings must be assigned before UpdateValue, because Coerce reads them.
            m_kind = kind;
            m_scheme = scheme;

            // coerce
            UpdateValue(value);
        }

        protected override void OnValueChanged(System.Uri oldValue)
        {
            base.OnValueChanged(oldValue);

            // CanActivate is derived from Value, so its change notification is raised here.
            OnPropertyChanged("CanActivate");
        }

        static System.Uri Coerce(Container<System.Uri> c, System.Uri oldValue, System.Uri newValue)
        {
            var self = c as UriContainer;

            if (newValue == null) {

                return null;
            }

            if (self.m_kind == System.UriKind.Absolute && !newValue.IsAbsoluteUri) {

                return null;
            }

            if (self.m_kind == System.UriKind.Relative && newValue.IsAbsoluteUri) {

                return null;
            }

            if (!string.IsNullOrEmpty(self.m_scheme) && !string.Equals(newValue.Scheme, self.m_scheme, System.StringComparison.InvariantCultureIgnoreCase)) {

                return null;
            }

            return newValue;
        }
        #endregion

        public bool CanActivate {
            get {
                // Relative URIs have no target to start, so only absolute ones count.
                return this.Value != null && this.Value.IsAbsoluteUri;
            }
        }

        public ProcessStartInfo GetActivatableInfo()
        {
            // Reads AbsoluteUri, so call this only when CanActivate is true.
            return new ProcessStartInfo(this.Value.AbsoluteUri);
        }

        public static explicit operator UriContainer(System.Uri value)
        {
            return new UriContainer(value);
        }

        public static explicit operator System.Uri(UriContainer node)
        {
            return node.Value;
        }
    }
}
