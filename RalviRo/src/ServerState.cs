/*
 * Holds server settings and account and message collections as registered child containers, each
 * exposed through a typed property. It also checks usernames, passwords and tokens against the
 * stored regex patterns. Nullable values are read with fixed fallbacks, so an unset flag reads as
 * false and an unset invite limit as 0. Each check builds its regex from the current pattern, so
 * an edited pattern applies from the next call. GenerateUniqueAccountId draws random hex until the
 * value differs from every existing account id.
 */
using MelbeNix;
using Solratra;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RalviRo
{
    public class ServerState : NodeTree
    {
        readonly UriContainer m_baseUrl = new UriContainer(new Uri("http://www.notes-service.example/"));
        readonly DateTimeContainer m_onlineSince = new DateTimeContainer();
        /// <summary>
        /// Set from a bool through an implicit conversion; the getter falls back to false only when
        /// the stored value is null.
        /// </summary>
        readonly BooleanContainer m_isLoginEnabled = true;
        readonly BooleanContainer m_isCreateNewAccountEnabled = true;
        readonly BooleanContainer m_invitesOnly = true;
        readonly NodeCollection<AccountState> m_accounts = new NodeCollection<AccountState>();
        /// <summary>
        /// Ten megabytes, built from the DataWeight unit constant.
        /// </summary>
        readonly DataWeightContainer m_globalSpaceLimit = 10 * DataWeight.Megabyte;
        readonly Int32Container m_globalInviteLimit = 0;
        readonly VersionContainer m_latestVersion = new VersionContainer(new Version(1, 0, 0));
        readonly VersionContainer m_minVersion = new VersionContainer(new Version(1, 0, 0));
        /// <summary>
        /// One to 20 letters, an optional single dot, then 1 to 20 letters: "ab.cd" and "abcd"
        /// match, while "a", "a..b" and "ab1" do not.
        /// </summary>
        readonly StringContainer m_usernamePattern = new StringContainer(@"^[a-zA-Z]{1,20}\.?[a-zA-Z]{1,20}$");
        /// <summary>
        /// Any 8 to 40 characters except newlines.
        /// </summary>
        readonly StringContainer m_passwordPattern = new StringContainer("^.{8,40}$");
        /// <summary>
        /// One or more word characters or hyphens.
        /// </summary>
        readonly StringContainer m_tokenPattern = new StringContainer(@"^[-\w]+$");
        readonly NodeCollection<ServiceMessage> m_messages = new NodeCollection<ServiceMessage>();

        public ServerState()
        {
            Register("BaseUrl", m_baseUrl, typeof(ServerState));
            Register("UsernamePattern", m_usernamePattern, typeof(ServerState));
            Register("PasswordPattern", m_passwordPattern, typeof(ServerState));
            // The token pattern is registered under the name PathPattern, while its property is
            // named TokenPattern.
            Register("PathPattern", m_tokenPattern, typeof(ServerState));
            Register("OnlineSince", m_onlineSince, typeof(ServerState));
            Register("IsLoginEnabled", m_isLoginEnabled, typeof(ServerState));
            Register("IsCreateNewAccountEnabled", m_isCreateNewAccountEnabled, typeof(ServerState));
            Register("InvitesOnly", m_invitesOnly, typeof(ServerState));
            Register("GlobalSpaceLimit", m_globalSpaceLimit, typeof(ServerState));
            Register("GlobalInviteLimit", m_globalInviteLimit, typeof(ServerState));
            Register("LatestVersion", m_latestVersion, typeof(ServerState));
            Register("MinVersion", m_minVersion, typeof(ServerState));
            Register("Messages", m_messages, typeof(ServerState));
            Register("Accounts", m_accounts, typeof(ServerState));
        }

        public string UsernamePattern
        {
            get { return m_usernamePattern.Value; }
            set { m_usernamePattern.Value = value; }
        }

        public string PasswordPattern
        {
            get { return m_passwordPattern.Value; }
            set { m_passwordPattern.Value = value; }
        }

        public string TokenPattern
        {
            get { return m_tokenPattern.Value; }
            set { m_tokenPattern.Value = value; }
        }

        public Version LatestVersion
        {
            get { return m_latestVersion.Value; }
            set { m_latestVersion.Value = value; }
        }

        public Version MinVersion
        {
            get { return m_minVersion.Value; }
            set { m_minVersion.Value = value; }
        }

        public Uri BaseUrl
        {
            get { return m_baseUrl.Value; }
            set { m_baseUrl.Value = value; }
        }

        public DateTime OnlineSince
        {
            // An unset value reads as DateTime.MinValue, so UpTime then counts from that date.
            get { return m_onlineSince.Value.GetValueOrDefault(DateTime.MinValue); }
            set { m_onlineSince.Value = value; }
        }
        
        public TimeSpan UpTime
        {
            // The subtraction ignores DateTime.Kind, so the stored value is compared with local
            // time as it is.
            get { return DateTime.Now - this.OnlineSince; }
        }

        public bool IsLoginEnabled
        {
            get { return m_isLoginEnabled.Value.GetValueOrDefault(false); }
            set { m_isLoginEnabled.Value = value; }
        }

        public bool IsCreateNewAccountEnabled
        {
            get { return m_isCreateNewAccountEnabled.Value.GetValueOrDefault(false); }
            set { m_isCreateNewAccountEnabled.Value = value; }
        }

        public bool InvitesOnly
        {
            get { return m_invitesOnly.Value.GetValueOrDefault(false); }
            set { m_invitesOnly.Value = value; }
        }

        public DataWeight GlobalSpaceLimit
        {
            get { return m_globalSpaceLimit.Value; }
            set { m_globalSpaceLimit.Value = value; }
        }

        public int GlobalInviteLimit
        {
            get { return m_globalInviteLimit.Value.GetValueOrDefault(0); }
            set { m_globalInviteLimit.Value = value; }
        }

        public NodeCollection<AccountState> Accounts
        {
            get { return m_accounts; }
        }

        public NodeCollection<ServiceMessage> ServiceMessages
        {
            get { return m_messages; }
        }

        public IEnumerable<ServiceMessage> Messages
        {
            // Newest first by creation time; ServiceMessages returns the same collection without
            // sorting.
            get { return m_messages.OrderByDescending(m => m.Created); }
        }

        public string GenerateUniqueAccountId()
        {
            // Takes a snapshot of the current ids before the loop, so each candidate is checked
            // against that array.
            string[] aids = Accounts.Select(c => c.Id).ToArray();
            string id;
            do
                id = Common.GenerateRandomHex(4);
            while (aids.Contains(id));
            return id;
        }

        /// <summary>
        /// Rejects, in this order: null or empty, the word username in any case, more than 32
        /// characters, no match for the pattern, and a name that AccountState.Strip turns into
        /// username in any case.
        /// </summary>
        public bool IsValidUsername(string un)
        {
            if (String.IsNullOrEmpty(un) ||  // Null or empty
                String.Equals(un, "username", StringComparison.InvariantCultureIgnoreCase) ||  // Default
                un.Length > 32)  // Too big
            {
                return false;
            }

            // The regex is built again on every call, so an invalid stored pattern makes the Regex
            // constructor throw ArgumentException here.
            Regex r = new Regex(UsernamePattern);
            Match m = r.Match(un);
            if (!m.Success)  // Non-matching pattern
            {
                return false;
            }

            string stripped = AccountState.Strip(un);
            if (String.Equals(stripped, "username", StringComparison.InvariantCultureIgnoreCase))  // Stripped
            {
                return false;
            }

            return true;  // Passed!
        }

        public bool IsValidPassword(string password)
        {
            // The word password in any case is rejected before the pattern check, even though its
            // 8 characters fit the default pattern.
            if (String.IsNullOrEmpty(password) ||  // Null or empty
                String.Equals(password, "password", StringComparison.InvariantCultureIgnoreCase))  // Default
            {
                return false;
            }

            Regex r = new Regex(PasswordPattern);
            Match m = r.Match(password);
            if (!m.Success)
            {
                return false;
            }

            return true;  // Passed!
        }

        public bool IsValidToken(string token)
        {
            // Has no null check, so a null token makes IsMatch throw ArgumentNullException.
            Regex r = new Regex(TokenPattern);
            return r.IsMatch(token);
        }

    }
}
