using System;
using System.Collections.Generic;
using System.Linq;
using MelbeNix;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Resources;
using System.ServiceModel;
using Microsoft.Win32;
using Solratra;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RalviRo
{
    using File=System.IO.File;

    /// <summary>
    /// A node that provides settings that are common for all entities or that are common for some types of entities.
    /// </summary>
    public class Settings : NodeTree
    {
        private readonly DateTimeContainer
            m_firstStarted = new DateTimeContainer();
        private readonly DateTimeContainer
            m_lastStarted = new DateTimeContainer();

        private readonly StringContainer
            m_lastDir = new StringContainer();
        private readonly StringContainer
            m_lastUsername = new StringContainer();

        private readonly UriContainer
            m_lastExecutable = new UriContainer(null, Uri.UriSchemeFile, UriKind.Absolute);
        private readonly UriContainer
            m_lastMarkupSet = new UriContainer(null, Uri.UriSchemeFile, UriKind.Absolute);

        private readonly StringContainer
            m_defaultImageCopyright = new StringContainer(32);
        /// <summary>
        /// Resolution is bounded to the range 0.01 to 1.0 with a default of 0.8.
        /// </summary>
        private readonly DoubleContainer
            m_defaultImageResolution = new DoubleContainer(0.01, 1.0, false, 0.8);
        private readonly DoubleContainer
            m_defaultImageQuality = new DoubleContainer(0.01, 1.0, false, 0.8);
        /// <summary>
        /// The threshold defaults to 200 KB.
        /// </summary>
        private readonly DataWeightContainer
            m_imageResizeThreshold = new DataWeightContainer(200 * DataWeight.Kilobyte);

        private readonly BooleanContainer
            m_showWindowAtStartup = new BooleanContainer(true);
        private readonly BooleanContainer
            m_openLastAtStartup = new BooleanContainer(true);
        private readonly BooleanContainer
            m_isBackupEnabled = new BooleanContainer(true);
        private readonly BooleanContainer
            m_hideOnMinimize = new BooleanContainer(true);

        private readonly SizeContainer
            m_markupSetWindowSize = new Size(500, 400);
        private readonly RectContainer
            m_accountWindowRect = new Rect(10, 10, 400, 300);

        private readonly NodeCollection<StringContainer>
            m_recentFiles = new NodeCollection<StringContainer>();
        private readonly NodeDictionary<TypeSettingGroup>
            m_typeSettings = new NodeDictionary<TypeSettingGroup>();
        private readonly NodeCollection<CredentialCacheItem>
            m_credentialCache = new NodeCollection<CredentialCacheItem>();

        /// <summary>
        /// Creates the settings.
        /// </summary>
        public Settings()
        {
            // Each container is registered under a fixed name with this type as owner; renaming a
            // key here changes what is stored and loses values kept under the old name.
            Register("FirstStarted", m_firstStarted, typeof(Settings));
            Register("LastStarted", m_lastStarted, typeof(Settings));
            Register("LastDir", m_lastDir, typeof(Settings));
            Register("LastUsername", m_lastUsername, typeof(Settings));
            Register("LastExecutable", m_lastExecutable, typeof(Settings));
            Register("LastMarkupSet", m_lastMarkupSet, typeof(Settings));
            Register("CredentialCache", m_credentialCache, typeof(Settings));
            Register("DefaultImageCopyright", m_defaultImageCopyright, typeof(Settings));
            Register("DefaultImageResolution", m_defaultImageResolution, typeof(Settings));
            Register("DefaultImageQuality", m_defaultImageQuality, typeof(Settings));
            Register("ShowWindowAtStartup", m_showWindowAtStartup, typeof(Settings));
            Register("OpenLastAtStartup", m_openLastAtStartup, typeof(Settings));
            Register("HideOnMinimize", m_hideOnMinimize, typeof(Settings));
            Register("IsBackupEnabled", m_isBackupEnabled, typeof(Settings));
            Register("MarkupSetWindowSize", m_markupSetWindowSize, typeof(Settings));
            Register("AccountWindowRect", m_accountWindowRect, typeof(Settings));
            Register("ImageResizeThreshold", m_imageResizeThreshold, typeof(Settings));
            Register("RecentFiles", m_recentFiles, typeof(Settings));
            Register("TypeSettings", m_typeSettings, typeof(Settings));
        }

        #region Value Properties

        /// <summary>
        /// Gets or sets the image resize limit.
        /// </summary>
        /// <value>The image resize limit.</value>
        public DataWeight ImageResizeThreshold
        {
            get { return m_imageResizeThreshold.Value; }
            set { m_imageResizeThreshold.Value = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to show the main application window at startup.
        /// </summary>
        /// <value>
        /// 	<c>true</c> to show the window; otherwise, <c>false</c>.
        /// </value>
        public bool ShowWindowAtStartup
        {
            // An unset value reads as false, not as the true given to the container's constructor.
            get { return m_showWindowAtStartup.Value.GetValueOrDefault(); }
            set { m_showWindowAtStartup.Value=value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether markup set should be reopened at startup.
        /// </summary>
        /// <value><c>true</c> to open the last markup set; otherwise, <c>false</c>.</value>
        public bool OpenLastAtStartup
        {
            get { return m_openLastAtStartup.Value.GetValueOrDefault(); }
            set { m_openLastAtStartup.Value=value; }
        }

        /// <summary>
        /// gets or sets whether the app should hide on minimize, or minimize to the taskbar.
        /// </summary>
        public bool? HideOnMinimize
        {
            // Unlike the other flags this stays nullable, so callers must handle an unset value
            // themselves.
            get { return m_hideOnMinimize.Value; }
            set { m_hideOnMinimize.Value=value; }
        }

        /// <summary>
        /// Gets or sets the date and time the application was first run.
        /// </summary>
        public DateTime? FirstStarted
        {
            get { return m_firstStarted.Value; }
            set { m_firstStarted.Value=value; }
        }

        /// <summary>
        /// Gets or sets the date and time the application was last run.
        /// </summary>
        public DateTime? LastStarted
        {
            get { return m_lastStarted.Value; }
            set { m_lastStarted.Value=value; }
        }

        /// <summary>
        /// Gets or sets a string containing the last defined directory.
        /// </summary>
        /// <value>The directory.</value>
        public string LastDir
        {
            get { return m_lastDir.Value; }
            set { m_lastDir.Value=value; }
        }

        /// <summary>
        /// Gets or sets the last username.
        /// </summary>
        /// <value>The last username.</value>
        public string LastUsername
        {
            get { return m_lastUsername.Value; }
            set { m_lastUsername.Value=value; }
        }

        /// <summary>
        /// Gets or sets the last executable.
        /// </summary>
        /// <value>The last executable.</value>
        public Uri LastExecutable
        {
            get { return m_lastExecutable.Value; }
            set { m_lastExecutable.Value=value; }
        }

        /// <summary>
        /// Gets or sets the last markup set.
        /// </summary>
        /// <value>The last markup set.</value>
        public Uri LastMarkupSet
        {
            get { return m_lastMarkupSet.Value; }
            set { m_lastMarkupSet.Value=value; }
        }

        /// <summary>
        /// Gets or sets the default image copyright.
        /// </summary>
        /// <value>The default image copyright.</value>
        public string DefaultImageCopyright
        {
            get { return m_defaultImageCopyright.Value; }
            set { m_defaultImageCopyright.Value=value; }
        }

        /// <summary>
        /// Gets or sets the default image factor.
        /// </summary>
        /// <value>The default image factor.</value>
        public double DefaultImageResolution
        {
            // When the container holds no value the getter returns 1, not the 0.8 passed to the
            // container's constructor.
            get { return m_defaultImageResolution.Value.GetValueOrDefault(1); }
            set { m_defaultImageResolution.Value=value; }
        }

        /// <summary>
        /// Gets or sets the default image quality.
        /// </summary>
        /// <value>The default image quality.</value>
        public double DefaultImageQuality
        {
            // Like the resolution, an unset quality reads as 1 rather than 0.8.
            get { return m_defaultImageQuality.Value.GetValueOrDefault(1); }
            set { m_defaultImageQuality.Value=value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a backup copy of files should be
        /// automatically stored when they are opened and overwritten.
        /// </summary>
        /// <value><c>true</c> if backup is enabled; otherwise, <c>false</c>.</value>
        public bool IsBackupEnabled
        {
            // An unset value reads as false.
            get { return m_isBackupEnabled.Value.GetValueOrDefault(); }
            set { m_isBackupEnabled.Value=value; }
        }

        #endregion

        #region Credential Cache
        /// <summary>
        /// Gets the collection of passwords cached for different users.
        /// </summary>
        public NodeCollection<CredentialCacheItem> CredentialCache
        {
            get { return m_credentialCache; }
        }

        /// <summary>
        /// Gets the stored password for a user.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <returns>The cached password, if found.</returns>
        public string GetCachedPassword(string username)
        {
            // Lookups and stores both pass the name through AccountState.Strip, so two spellings
            // that strip to the same value share one cached entry.
            string un = AccountState.Strip(username);
            // Returns null when no entry matches; if duplicates exist, only the first is read.
            return
                (from c in CredentialCache where c.Username==un select c.Password).FirstOrDefault();
        }

        /// <summary>
        /// Sets the stored password for a user.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        public void SetCachedPassword(string username, string password)
        {
            string un = AccountState.Strip(username);
            // An existing entry is updated in place, so each stripped username has at most one
            // item added here.
            var item = CredentialCache.FirstOrDefault(c => c.Username==un);
            if (item==null)
            {
                item=new CredentialCacheItem { Username=un };
                CredentialCache.Add(item);
            }
            // The password is stored as given; CredentialCacheItem protects it in the file.
            item.Password=password;
        }
        #endregion

        #region UI Layout Properties
        /// <summary>
        /// Gets or sets the size of the markup set window.
        /// </summary>
        /// <value>The size of the markup set window.</value>
        public Size MarkupSetWindowSize
        {
            // The fallback matches the container's initial size, so an unset value still yields
            // 500 by 400.
            get { return m_markupSetWindowSize.Value.GetValueOrDefault(new Size(500, 400)); }
            set { m_markupSetWindowSize.Value=value; }
        }

        /// <summary>
        /// Gets or sets the Rect of the account window.
        /// </summary>
        public Rect AccountWindowRect
        {
            get { return m_accountWindowRect.Value.GetValueOrDefault(new Rect(10, 10, 400, 300)); }
            set { m_accountWindowRect.Value=value; }
        }
        #endregion

        #region Recent Files
        /// <summary>
        /// Gets a collection of strings representing recently opened files.
        /// </summary>
        public NodeCollection<StringContainer> RecentFiles
        {
            get { return m_recentFiles; }
        }
        #endregion

        #region Type Settings
        /// <summary>
        /// Gets the dictionary of per-type settings.
        /// </summary>
        public NodeDictionary<TypeSettingGroup> TypeSettings
        {
            get { return m_typeSettings; }
        }

        /// <summary>
        /// Gets the size of a window for a specific typekind combination.
        /// </summary>
        /// <param name="typeKey">The entity type.</param>
        /// <returns>The window size for the type key combination.</returns>
        internal Size GetWinSize(string typeKey)
        {
            // Null or empty keys get a fixed 300 by 300 and are never stored.
            if (string.IsNullOrEmpty(typeKey))
                return new Size(300, 300);
            // Reading adds a default group for an unknown key, so merely opening a window grows
            // the stored dictionary.
            if (!TypeSettings.Contains(typeKey))
                TypeSettings.Add(typeKey, new TypeSettingGroup());
            return TypeSettings[typeKey].Size;
        }

        /// <summary>
        /// Sets the size of a window for a specific typekind combination.
        /// </summary>
        /// <param name="typeKey">The entity type.</param>
        /// <param name="size">the size to store.</param>
        internal void SetWinSize(string typeKey, Size size)
        {
            // Sizes with zero area are ignored, so a collapsed window never overwrites a stored
            // size.
            if (string.IsNullOrEmpty(typeKey) || CommonWpf.Area(size)==0)
                return;
            if (!TypeSettings.Contains(typeKey))
                TypeSettings.Add(typeKey, new TypeSettingGroup { Size=size });
            else
                TypeSettings[typeKey].Size=size;
        }
        #endregion
    }

    /// <summary>
    /// A node that contains a group of settings for a specific entity type and kind.
    /// </summary>
    public class TypeSettingGroup : NodeTree
    {
        private readonly SizeContainer
            m_size = new SizeContainer(new Size(300,300));

        /// <summary>
        /// Creates the settings group.
        /// </summary>
        public TypeSettingGroup()
        {
            Register("Size", m_size, typeof(TypeSettingGroup));
        }

        /// <summary>
        /// Gets or sets the size of windows displaying entities of the typekind combination.
        /// </summary>
        /// <value>The size of the window.</value>
        public Size Size
        {
            // The fallback matches the container default of 300 by 300.
            get { return m_size.Value.GetValueOrDefault(new Size(300, 300)); }
            set { m_size.Value=value; }
        }
    }

    /// <summary>
    /// A cached password for a user.
    /// </summary>
    public class CredentialCacheItem : NodeTree
    {
        private readonly StringContainer
            m_username = new StringContainer();
        private readonly StringContainer
            m_password = new StringContainer();

        /// <summary>
        /// Creates the credential cache item
        /// </summary>
        public CredentialCacheItem()
        {
            Register("Username", m_username, typeof(CredentialCacheItem));
            Register("Password", m_password, typeof(CredentialCacheItem));
        }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        public string Username
        {
            get { return m_username.Value; }
            set { m_username.Value=value; }
        }

        /// <summary>
        /// Gets or sets the password. It is kept protected for the current Windows user, so the
        /// settings file never holds it in plain text; text that cannot be unprotected, such as a
        /// plain password from an older file, reads as none.
        /// </summary>
        /// <value>The password.</value>
        public string Password
        {
            get
            {
                try
                {
                    return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(m_password.Value), null, DataProtectionScope.CurrentUser));
                }
                catch
                {
                    return null;
                }
            }
            set { m_password.Value=value==null ? null : Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser)); }
        }
    }
}
