/*
 * Holds one account's data as named containers registered with the NodeTree base, and works out
 * quotas from the nearest ServerState ancestor. Invite and space limits scale the server's global
 * limits by account status, and used space adds up the weights of the account's entities and
 * resources. Changes to status and roles are passed on as change notifications for the derived
 * IsClosed and IsAdmin. Helper methods look up entities by id or token and resources by id.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Text;
using Solratra;
using MelbeNix;

namespace RalviRo
{
    /// <summary>
    /// Defines account specific information. Keeps all entity states
    /// </summary>
    [ElementType]
    public sealed class AccountState : NodeTree
    {
        /// <summary>
        /// Lowercases the value, then keeps only characters found in BasicChars, so "John_Doe-42"
        /// becomes "johndoe42". Null or empty input returns null, but input with no allowed
        /// characters, such as "__", returns an empty string.
        /// </summary>
        public static string Strip(string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            // BasicChars holds only lowercase letters, so without this step "ABC" would strip to
            // an empty string.
            value = value.ToLowerInvariant();

            StringBuilder s = new StringBuilder();
            foreach (var c in value)
                if (BasicChars.Contains(c))
                    s.Append(c);
            return s.ToString();
        }

        /// <summary>
        /// Every container is created before events are wired and before it is registered.
        /// Defaults: Created is the local time at construction, Status is Standard and Roles is
        /// User.
        /// </summary>
        public AccountState()
        {
            m_userId = new StringContainer();
            m_username = new StringContainer(32);
            m_displayName = new StringContainer(64);
            m_passcode = new StringContainer();
            m_eMail = new EmailContainer(true);
            m_status = new EnumContainer<AccountStatus>(AccountStatus.Standard);
            m_roles = new EnumContainer<AccountRoles>(AccountRoles.User);
            m_created = new DateTimeContainer(DateTime.Now);
            m_firstLogin = new DateTimeContainer();
            m_lastLogin = new DateTimeContainer();
            m_lastActive = new DateTimeContainer();
            m_numOfLogins = new Int32Container();
            m_numOfLoginsFromWeb = new Int32Container();
            m_entities = new NodeCollection<EntityState>();
            m_isLoggedIn = new BooleanContainer();
            m_lastHostAddress = new StringContainer();
            m_lastLangCode = new StringContainer();

            m_invitesSent = new Int32Container();
            m_invitedBy = new StringContainer();

            m_resources = new NodeCollection<ResourceState>();

            // IsClosed and IsAdmin have no container of their own and are computed from Status and
            // Roles, so changes to those two containers must re-raise these names.
            m_status.ValueChanged += (c, d) => OnPropertyChanged("IsClosed");
            m_roles.ValueChanged += (c, d) => OnPropertyChanged("IsAdmin");
            
            // The registered name does not have to match the property name; for example,
            // m_lastHostAddress is registered as "LastIpAddress".
            Register("Id", m_userId, typeof(AccountState));
            Register("Username", m_username, typeof(AccountState));
            Register("Passcode", m_passcode, typeof(AccountState));
            Register("Email", m_eMail, typeof(AccountState));
            Register("Created", m_created, typeof(AccountState));
            Register("Status", m_status, typeof(AccountState));
            Register("Roles", m_roles, typeof(AccountState));
            Register("LastIpAddress", m_lastHostAddress, typeof(AccountState));
            Register("LastLangCode", m_lastLangCode, typeof(AccountState));
            Register("LastLogin", m_lastLogin, typeof(AccountState));
            Register("LastActive", m_lastActive, typeof(AccountState));
            Register("FirstLogin", m_firstLogin, typeof(AccountState));
            Register("NumOfLogins", m_numOfLogins, typeof(AccountState));
            Register("NumOfLoginsFromWeb", m_numOfLoginsFromWeb, typeof(AccountState));

            // Dynamic
            Register("IsLoggedIn", m_isLoggedIn, typeof(AccountState));
            Register("InvitesSent", m_invitesSent, typeof(AccountState));
            Register("InvitedBy", m_invitedBy, typeof(AccountState));

            Register("Entities", m_entities, typeof(AccountState));
            Register("Resources", m_resources, typeof(AccountState));
        }

        #region private
        private readonly StringContainer m_userId;
        private readonly StringContainer m_username;
        private readonly StringContainer m_displayName;
        private readonly StringContainer m_passcode;
        private readonly EmailContainer m_eMail;
        private readonly EnumContainer<AccountStatus> m_status;
        private readonly EnumContainer<AccountRoles> m_roles;
        private readonly DateTimeContainer m_created;
        private readonly DateTimeContainer m_firstLogin;
        private readonly DateTimeContainer m_lastLogin;
        private readonly DateTimeContainer m_lastActive;
        private readonly Int32Container m_numOfLogins;
        private readonly Int32Container m_numOfLoginsFromWeb;
        private readonly NodeCollection<EntityState> m_entities;
        private readonly BooleanContainer m_isLoggedIn;
        private readonly StringContainer m_lastHostAddress;
        private readonly StringContainer m_lastLangCode;
        private readonly Int32Container m_invitesSent;
        private readonly StringContainer m_invitedBy;
        private readonly NodeCollection<ResourceState> m_resources;
        #endregion

        #region Properties
        /// <summary>
        /// The account id.
        /// </summary>
        public string Id
        {
            get { return m_userId.Value; }
            set { m_userId.Value = value; }
        }

        /// <summary>
        /// Gets or sets the username. A stripped version is available in <see cref="StrippedUsername"/>.
        /// </summary>
        public string Username
        {
            get { return m_username.Value; }
            set { m_username.Value = value; }
        }

        /// <summary>
        /// Gets the stripped username
        /// </summary>
        public string StrippedUsername
        {
            get { return Strip(Username); }
        }


        /// <summary>
        /// The passcode
        /// </summary>
        public string Passcode
        {
            get { return m_passcode.Value; }
            set { m_passcode.Value = value; }
        }

        /// <summary>
        /// Gets or sets the invites sent
        /// </summary>
        public int InvitesSent
        {
            // An unset container reads as 0 sent invites.
            get { return m_invitesSent.Value ?? 0; }
            set { m_invitesSent.Value = value; }
        }

        /// <summary>
        /// Gets the limit of number of invites. This is dependant on the status of the account
        /// and the <see cref="ServerState.GlobalInviteLimit"/>
        /// </summary>
        public int InviteLimit
        {
            // Returns 0 while the account has no ServerState ancestor. With GlobalInviteLimit 5:
            // Vip gets 50, Privileged 10, Standard 5 and Restricted 0. Any other status, such as
            // Closed, falls through to 0.
            get
            {
                // Server is not set?
                if (ServerState == null)
                    return 0;

                switch(Status)
                {
                    case AccountStatus.Vip:
                        return ServerState.GlobalInviteLimit * 10;
                    case AccountStatus.Privileged:
                        return ServerState.GlobalInviteLimit * 2;
                    case AccountStatus.Standard:
                        return ServerState.GlobalInviteLimit;
                    case AccountStatus.Restricted:
                        return 0;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets how many invites left by subtracting <see cref="InvitesSent"/> from <see cref="InviteLimit"/>
        /// </summary>
        public int InvitesLeft
        {
            get
            {
                // Clamps at zero when more invites were sent than the current limit allows. With a
                // limit of 5, sending 3 leaves 2, while sending 7 leaves 0.
                if (InvitesSent <= InviteLimit)
                    return InviteLimit - InvitesSent;
                else
                    return 0;
            }
        }

        /// <summary>
        /// From which account was this account created?
        /// </summary>
        public string InvitedBy
        {
            get { return m_invitedBy.Value; }
            set { m_invitedBy.Value = value; }
        }

        public string LastHostAddress
        {
            get { return m_lastHostAddress.Value; }
            set { m_lastHostAddress.Value = value; }
        }

        public string LastLangCode
        {
            get { return m_lastLangCode.Value; }
            set { m_lastLangCode.Value = value; }
        }

        /// <summary>
        /// Gets or sets the created date for this account state
        /// </summary>
        public DateTime Created
        {
            // An unset container yields the current time, which changes on every read.
            get { return m_created.Value ?? DateTime.Now; }
            set { m_created.Value = value; }
        }

        /// <summary>
        /// Date when account logged in for the first time.
        /// </summary>
        public DateTime? FirstLogin
        {
            get { return m_firstLogin.Value; }
            set { m_firstLogin.Value = value; }
        }

        /// <summary>
        /// Date when account lastly logged in.
        /// </summary>
        public DateTime? LastLogin
        {
            get { return m_lastLogin.Value; }
            set { m_lastLogin.Value = value; }
        }

        /// <summary>
        /// Date when account lastly active (after login).
        /// </summary>
        public DateTime? LastActive
        {
            get { return m_lastActive.Value; }
            set { m_lastActive.Value = value; }
        }

        /// <summary>
        /// The account access GUID
        /// </summary>
        public Guid? Accesscode
        {
            // A plain auto-property with no registered container, unlike the account's other
            // values.
            get;
            set;
        }

        public MailAddress Email
        {
            get { return m_eMail.Value; }
            set { m_eMail.Value = value; }
        }

        public AccountStatus Status
        {
            get { return m_status.Value; }
            set  { m_status.Value = value; }
        }

        public bool IsClosed
        {
            get { return Status == AccountStatus.Closed; }
        }
        
        public AccountRoles Roles
        {
            get { return m_roles.Value; }
            set { m_roles.Value = value; }

        }

        public bool IsAdmin
        {
            // Tests whether the Administrator flag is set in Roles, so an account holding other
            // roles as well still counts as admin.
            get { return Common.IsFlagSet(Roles, AccountRoles.Administrator); }
        }

        public int NumOfLogins
        {
            get { return m_numOfLogins.Value ?? 0; }
            set { m_numOfLogins.Value = value; }
        }

        public int NumOfLoginsFromWeb
        {
            get { return m_numOfLoginsFromWeb.Value ?? 0; }
            set { m_numOfLoginsFromWeb.Value = value; }
        }

        /// <summary>
        /// A plain auto-property with no registered container.
        /// </summary>
        public bool IsLoggedFromWeb { get; set; }

        public DataWeight SpaceLimit
        {
            get
            {
                // Follows the same scheme as InviteLimit, except Restricted gets half the global
                // limit. With a global limit of 100: Vip gets 1000, Privileged 200, Standard 100
                // and Restricted 50. A missing server or any unlisted status gives 0.
                if(ServerState == null)
                    return 0;

                switch(Status)
                {
                    case AccountStatus.Vip:
                        return ServerState.GlobalSpaceLimit * 10;
                    case AccountStatus.Privileged:
                        return ServerState.GlobalSpaceLimit * 2;
                    case AccountStatus.Standard:
                        return ServerState.GlobalSpaceLimit;
                    case AccountStatus.Restricted:
                        return ServerState.GlobalSpaceLimit / 2;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the last login as date string or "-" when none is set
        /// </summary>
        public string LastLoginToString
        {
            // "g" formats the value as a short date and short time in the current culture.
            get { return LastLogin == null ? "-" : LastLogin.Value.ToString("g"); }
        }

        /// <summary>
        /// Gets the last active as date string or "-" when none is set
        /// </summary>
        public string LastActiveToString
        {
            get { return LastActive == null ? "-" : LastActive.Value.ToString("g"); }
        }

        public string InvitesToString
        {
            get { return string.Format("Sent: {0}, Left: {1}", InvitesSent, InvitesLeft); }
        }



        public bool IsLoggedIn
        {
            get { return m_isLoggedIn.Value ?? false; }
            set { m_isLoggedIn.Value = value; }
        }

        public NodeCollection<EntityState> Entities
        {
            get { return m_entities; }
        }

        public EntityState GetEntityState(string id)
        {
            return Entities.FirstOrDefault(es => es.Id == id);
        }

        public NodeCollection<ResourceState> Resources
        {
            get { return m_resources; }
        }

        public bool ContainsResourceState(string id)
        {
            return GetResourceState(id) != null;
        }

        public ResourceState GetResourceState(string id)
        {
            return Resources.FirstOrDefault(rs => rs.Id == id);
        }

        public DataWeight UsedSpace
        {
            get
            {
                // Each weight is cast to long before summing, then the total is converted back to
                // DataWeight. Entities and resources both count toward the total.
                return (DataWeight)(Entities.Sum(es => (long)es.Weight) + Resources.Sum(es => (long)es.Weight));
            }
        }

        public DataWeight LeftSpace
        {
            // Unlike InvitesLeft, no clamping is done here.
            get { return SpaceLimit - UsedSpace; }
        }

        /// <summary>
        /// Gets how many % is used
        /// </summary>
        public double UsedPercentage
        {
            get
            {
                // A zero limit (no server, or an unlisted status) is reported as fully used (1),
                // which avoids dividing by zero. Otherwise, 50 used of 200 gives 0.25; the value
                // can exceed 1 when over quota.
                if ((long)SpaceLimit == 0)
                    return 1;

                return (double)(long)UsedSpace / (long)SpaceLimit;
            }
        }

        public string UsedSpaceToString
        {
            get { return string.Format("{0}/{1} ({2:p})", UsedSpace, SpaceLimit, UsedPercentage); }
        }

        public string LeftSpaceToString
        {
            // The percentage is 1 - UsedPercentage, so it shows 0 when the limit is zero.
            get { return string.Format("{0}/{1} ({2:p})", LeftSpace, SpaceLimit, (1 - UsedPercentage)); }
        }

        public string NumberOfEntitiesToString
        {
            // Shows the total entity count followed by the count of published entities.
            get { return string.Format("{0} ({1} published)", Entities.Count, Entities.Where(e => e.IsPublished).Count()); }
        }

        /// <summary>
        /// Counts comments on entities only; resources are not included.
        /// </summary>
        public int TotalComments { get { return Entities.Sum(es => es.Comments); } }

        public ServerState ServerState
        {
            // Walks the ancestors on every access and returns the nearest ServerState, or null
            // when the account is not in a server tree. Every limit and Url depend on this.
            get { return Ancestors.OfType<ServerState>().FirstOrDefault(); }
        }

        public EntityState GetEntityByPath(string path)
        {
            // Matches Token while ignoring case, whereas GetEntityState matches Id exactly. The
            // first match wins, and null is returned if none is found.
            return Entities.FirstOrDefault(es => string.Equals(es.Token, path, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Gets the url of account
        /// </summary>
        public Uri Url
        {
            // Resolves the relative path "accounts/{Username}/" against BaseUrl using the raw
            // Username, not the stripped one; Username ann gives accounts/ann/ under BaseUrl.
            get { return ServerState == null ? null : new Uri(ServerState.BaseUrl, string.Format("accounts/{0}/", Username)); }
        }
        #endregion

        #region Common fields
        /// <summary>
        /// The set of characters Strip keeps; it is all lowercase, which is why Strip lowercases
        /// its input first.
        /// </summary>
        private static char[] BasicChars = "abcdefghijklmnopqrstuvwxyz0123456789".ToCharArray();
        #endregion

    }
}
