/*
 * Holds a user's name, contact settings, culture and about text as containers registered with the
 * NodeTree base. The containers are initialized inline, so they exist before the constructor
 * registers them. After deserialization, anonymous contact is switched off whenever contact itself
 * is disabled.
 */
using System;
using System.Net.Mail;
using MelbeNix;
using System.Globalization;

namespace RalviRo
{
    /// <summary>
    /// User specific information. Loaded and saved
    /// </summary>
    [ElementType]
    public sealed class UserProfile : NodeTree
    {
        #region Constructor

        public UserProfile()
        {
            Register("FirstName", m_firstName, typeof(UserProfile));
            Register("LastName", m_lastName, typeof(UserProfile));

            Register("IsContactEnabled", m_isContactEnabled, typeof(UserProfile));
            Register("IsAnonymousContactEnabled", m_isAnonymousContactEnabled, typeof(UserProfile));
            Register("Culture", m_culture, typeof(UserProfile));
            Register("About", m_about, typeof(UserProfile));
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Runs after the base has loaded values, so it enforces that anonymous contact cannot stay
        /// enabled while contact is disabled. An unset container reads as false, which also
        /// switches anonymous contact off.
        /// </summary>
        protected override void OnDeserialized()
        {
            base.OnDeserialized();

            // Default
            if (!IsContactEnabled)
                IsAnonymousContactEnabled = false;
        }
        #endregion

        #region private
        private readonly StringContainer         m_firstName = new StringContainer(32);
        private readonly StringContainer         m_lastName = new StringContainer(32);

        private readonly BooleanContainer        m_isContactEnabled = new BooleanContainer();
        private readonly BooleanContainer        m_isAnonymousContactEnabled = new BooleanContainer();

        /// <summary>
        /// Defaults to the current culture at the moment the profile is constructed.
        /// </summary>
        private readonly CultureInfoContainer    m_culture = new CultureInfoContainer(CultureInfo.CurrentCulture);
        private readonly StringContainer         m_about = new StringContainer(500);
        #endregion

        #region Properties

        public CultureInfo Culture
        {
            get { return m_culture.Value; }
            set { m_culture.Value = value; }
        }

        public string About
        {
            get { return m_about.Value; }
            set { m_about.Value = value; }
        }

        public string FirstName
        {
            get { return m_firstName.Value; }
            set { m_firstName.Value = value; }
        }

        public string LastName
        {
            get { return m_lastName.Value; }
            set { m_lastName.Value = value; }
        }

        public string FullName
        {
            // Trim removes the separator space when one part is missing, so FirstName "Ann" with a
            // null LastName gives "Ann".
            get { return string.Format("{0} {1}", FirstName, LastName).Trim(); }
        }

        public bool IsContactEnabled
        {
            get { return m_isContactEnabled.Value ?? false; }
            set { m_isContactEnabled.Value = value; }
        }

        public bool IsAnonymousContactEnabled
        {
            get { return m_isAnonymousContactEnabled.Value ?? false; }
            set { m_isAnonymousContactEnabled.Value = value; }
        }
        #endregion

        #region Public methods
        public override string ToString()
        {
            return FullName;
        }
        #endregion
    }
}
