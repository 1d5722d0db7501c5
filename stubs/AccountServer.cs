// Stand-in of the RalviRo account server: the product's own SOAP server can't be had, so this
// keeps accounts, sessions, entities and resources in memory and answers the AccountServiceSoap
// contract that AccountManager calls. Mails (new passwords, invite codes) and contact messages are
// printed to the console instead of being sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using MelbeNix;
using RalviRo.AccountServiceReference;
using Solratra;

namespace RalviRo.Stubs
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class AccountServer : AccountServiceSoap
    {
        private const string HeaderNamespace = "http://ralviro.com/";
        private const string FirstAccountEmail = "admin@localhost";

        /// <summary>
        /// What one logged-in client holds: its account and the transfer under way.
        /// </summary>
        private sealed class Session
        {
            public AccountState Account;
            public byte[] Upload;
            public byte[] Download;
        }

        private readonly ServerState m_server = new ServerState();
        private readonly ServerData m_data = new ServerData();
        private readonly Dictionary<Guid, Session> m_sessions = new Dictionary<Guid, Session>();
        // Stored blobs, keyed by account id and then by state, resource or settings id; all are
        // kept as the client sent them (zipped).
        private readonly Dictionary<string, Dictionary<string, byte[]>> m_entities = new Dictionary<string, Dictionary<string, byte[]>>();
        private readonly Dictionary<string, Dictionary<string, byte[]>> m_resources = new Dictionary<string, Dictionary<string, byte[]>>();
        private readonly Dictionary<string, Dictionary<string, byte[]>> m_settings = new Dictionary<string, Dictionary<string, byte[]>>();
        private readonly Dictionary<string, byte[]> m_profiles = new Dictionary<string, byte[]>();

        public AccountServer(bool invitesOnly, int inviteLimit)
        {
            m_server.OnlineSince = DateTime.Now;
            m_server.InvitesOnly = invitesOnly;
            m_server.GlobalInviteLimit = inviteLimit;

            // Only an account can send an invite, so the first account is invited from here.
            if (invitesOnly)
            {
                var invite = new Invite(null, new System.Net.Mail.MailAddress(FirstAccountEmail), Common.GenerateRandomHex(8), "The first account", DateTime.Now.AddDays(14));
                m_data.Invites.Add(invite);
                Mail(FirstAccountEmail, "Invitation", string.Format("{0} (invite code {1})", invite.Message, invite.Code));
            }
        }

        #region Sessions and state

        /// <summary>
        /// The header's access code; Mono's server hands the header member over as null, so it is
        /// then read from the message headers, where a Mono client names the child
        /// accesscodeField.
        /// </summary>
        private static Guid ReadAccesscode(AuthenticationHeader header)
        {
            if (header != null && header.Accesscode != Guid.Empty)
                return header.Accesscode;

            var headers = OperationContext.Current.IncomingMessageHeaders;
            int index = headers.FindHeader("AuthenticationHeader", HeaderNamespace);
            if (index < 0) return Guid.Empty;

            var element = XElement.Load(headers.GetReaderAtHeader(index));
            var code = element.Elements().FirstOrDefault(e => e.Name.LocalName == "Accesscode" || e.Name.LocalName == "accesscodeField");
            Guid accesscode;
            return code != null && Guid.TryParse(code.Value, out accesscode) ? accesscode : Guid.Empty;
        }

        private Session GetSession(AuthenticationHeader header)
        {
            Session session;
            if (!m_sessions.TryGetValue(ReadAccesscode(header), out session))
            {
                // Under Mono a fault code needs a namespace, or the reply comes back empty.
                throw new FaultException(new FaultReason("Unknown session."), new FaultCode("UnauthorizedAccess", HeaderNamespace));
            }
            session.Account.LastActive = DateTime.Now;
            return session;
        }

        /// <summary>
        /// The zipped rules of the server, with the session's account when there is one.
        /// </summary>
        private byte[] ZippedState(Session session)
        {
            var state = (ServerState)m_server.Clone();
            state.Accounts.Clear();
            if (session != null)
                state.Accounts.Add((AccountState)session.Account.Clone());
            return Zip.Compress(ElementSerializer.Instance.ToByteArray(state));
        }

        private static Dictionary<string, byte[]> Blobs(Dictionary<string, Dictionary<string, byte[]>> store, AccountState account)
        {
            Dictionary<string, byte[]> blobs;
            if (!store.TryGetValue(account.Id, out blobs))
                store.Add(account.Id, blobs = new Dictionary<string, byte[]>());
            return blobs;
        }

        private AccountState FindAccount(Func<AccountState, bool> match)
        {
            return m_server.Accounts.FirstOrDefault(match);
        }

        private static string NewPassword()
        {
            return Common.GenerateRandomHex(6);
        }

        private static void Mail(string to, string subject, string text)
        {
            Console.WriteLine("[mail to {0}] {1}: {2}", to, subject, text);
        }

        #endregion

        #region Public calls

        public PingResponse Ping(PingRequest request)
        {
            return new PingResponse(ZippedState(null));
        }

        public bool ContactAnonymous(string about, string message)
        {
            Console.WriteLine("[contact, anonymous] {0}: {1}", about, message);
            return true;
        }

        public LoginResponse Login(LoginRequest request)
        {
            var response = new LoginResponse();
            Version version;
            if (!m_server.IsLoginEnabled)
                response.result = LoginResult.Disabled;
            else if (request.appId == Guid.Empty)
                response.result = LoginResult.WrongAppId;
            else if (!Version.TryParse(request.appVersion, out version) || version < m_server.MinVersion)
                response.result = LoginResult.OldAppVersion;
            else
            {
                var account = FindAccount(a => Common.Scramble(a.Passcode) == request.passcode);
                if (account == null)
                    response.result = LoginResult.Failed;
                else if (account.IsClosed)
                    response.result = LoginResult.AccountClosed;
                else
                {
                    var accesscode = Guid.NewGuid();
                    var session = new Session { Account = account };
                    m_sessions.Add(accesscode, session);

                    account.Accesscode = accesscode;
                    account.IsLoggedIn = true;
                    account.LastLogin = account.LastActive = DateTime.Now;
                    if (account.FirstLogin == null) account.FirstLogin = account.LastLogin;
                    account.NumOfLogins++;

                    response.LoginResult = accesscode;
                    response.state = ZippedState(session);
                    byte[] profile;
                    m_profiles.TryGetValue(account.Id, out profile);
                    response.profile = profile;
                    response.result = LoginResult.Successful;
                }
            }
            return response;
        }

        public LogoutResponse Logout(LogoutRequest request)
        {
            Guid accesscode = ReadAccesscode(request.AuthenticationHeader);
            Session session;
            if (m_sessions.TryGetValue(accesscode, out session))
            {
                m_sessions.Remove(accesscode);
                session.Account.IsLoggedIn = false;
                session.Account.Accesscode = null;
            }
            return new LogoutResponse();
        }

        /// <summary>
        /// With InvitesOnly the second argument is an invite code, else the new user's mail
        /// address; the new password is mailed.
        /// </summary>
        public CreateNewAccountResponse CreateNewAccount(CreateNewAccountRequest request)
        {
            if (!m_server.IsCreateNewAccountEnabled)
                return new CreateNewAccountResponse(NewAccountReturnCode.NewAccountsRejected);
            if (!m_server.IsValidUsername(request.username))
                return new CreateNewAccountResponse(NewAccountReturnCode.NameRejected);

            string stripped = AccountState.Strip(request.username);
            if (FindAccount(a => a.StrippedUsername == stripped) != null)
                return new CreateNewAccountResponse(NewAccountReturnCode.NameRejected | NewAccountReturnCode.AccountAllreadyExists);

            System.Net.Mail.MailAddress email;
            Invite invite = null;
            if (m_server.InvitesOnly)
            {
                invite = m_data.GetInviteByCode(request.emailOrInvite);
                if (invite == null || invite.Expires < DateTime.Now)
                    return new CreateNewAccountResponse(NewAccountReturnCode.InviteCodeRejected);
                email = invite.To;
            }
            else if (!Common.TryParseMailAddress(request.emailOrInvite, out email))
                return new CreateNewAccountResponse(NewAccountReturnCode.EMailRejected);

            if (FindAccount(a => a.Email != null && string.Equals(a.Email.Address, email.Address, StringComparison.OrdinalIgnoreCase)) != null)
                return new CreateNewAccountResponse(NewAccountReturnCode.EMailRejected | NewAccountReturnCode.AccountAllreadyExists);

            string password = NewPassword();
            var account = new AccountState
            {
                Id = m_server.GenerateUniqueAccountId(),
                Username = request.username,
                Email = email,
                Passcode = Common.GenerateHash(password, stripped)
            };
            if (invite != null)
            {
                account.InvitedBy = invite.From;
                m_data.Invites.Remove(invite);
            }
            m_server.Accounts.Add(account);
            if (request.profileData != null)
                m_profiles[account.Id] = request.profileData;

            Mail(email.Address, "Your new account", string.Format("username {0}, password {1}", request.username, password));
            return new CreateNewAccountResponse(NewAccountReturnCode.AccountCreatedSuccessfuly);
        }

        public bool ResetPassword(string emailString)
        {
            var account = FindAccount(a => a.Email != null && string.Equals(a.Email.Address, emailString, StringComparison.OrdinalIgnoreCase));
            if (account == null) return false;

            string password = NewPassword();
            account.Passcode = Common.GenerateHash(password, account.StrippedUsername);
            Mail(emailString, "Your new password", string.Format("username {0}, password {1}", account.Username, password));
            return true;
        }

        #endregion

        #region Account

        public ContactAuthenticatedResponse ContactAuthenticated(ContactAuthenticatedRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            Console.WriteLine("[contact, {0}] {1}: {2}", session.Account.Username, request.about, request.message);
            return new ContactAuthenticatedResponse(true);
        }

        public GetStateResponse GetState(GetStateRequest request)
        {
            return new GetStateResponse(ZippedState(GetSession(request.AuthenticationHeader)));
        }

        public SendInvitationResponse SendInvitation(SendInvitationRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            var account = session.Account;
            System.Net.Mail.MailAddress to;
            if (account.InvitesLeft <= 0 || !Common.TryParseMailAddress(request.toEmail, out to))
                return new SendInvitationResponse(false, ZippedState(session));

            var invite = new Invite(account.Id, to, Common.GenerateRandomHex(8), request.message, DateTime.Now.AddDays(14));
            m_data.Invites.Add(invite);
            account.InvitesSent++;
            Mail(to.Address, "Invitation from " + account.Username, string.Format("{0} (invite code {1})", request.message, invite.Code));
            return new SendInvitationResponse(true, ZippedState(session));
        }

        /// <summary>
        /// Gives back the invitations of this account that no one has answered (a used one is
        /// removed when its account is made).
        /// </summary>
        public RegainInvitationsResponse RegainInvitations(RegainInvitationsRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            var unanswered = m_data.Invites.Where(i => i.From == session.Account.Id).ToArray();
            m_data.Invites.RemoveRange(unanswered);
            session.Account.InvitesSent = Math.Max(0, session.Account.InvitesSent - unanswered.Length);
            return new RegainInvitationsResponse(unanswered.Length, ZippedState(session));
        }

        /// <summary>
        /// Both passcodes come scrambled; the account keeps the plain hash, as the client compares
        /// it.
        /// </summary>
        public ChangePasscodeResponse ChangePasscode(ChangePasscodeRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            bool ok = Common.Scramble(session.Account.Passcode) == request.oldPasscode && !string.IsNullOrEmpty(request.newPasscode);
            if (ok)
                session.Account.Passcode = new ScrambledStringConverter().ConvertFromString(request.newPasscode);
            return new ChangePasscodeResponse(ok, ZippedState(session));
        }

        public LoadProfileResponse LoadProfile(LoadProfileRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            byte[] profile;
            m_profiles.TryGetValue(session.Account.Id, out profile);
            return new LoadProfileResponse(profile);
        }

        public SaveProfileResponse SaveProfile(SaveProfileRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            m_profiles[session.Account.Id] = request.data;
            return new SaveProfileResponse(true, ZippedState(session), request.data);
        }

        #endregion

        #region Entities

        public RemoveEntityResponse RemoveEntity(RemoveEntityRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            var state = session.Account.GetEntityState(request.id);
            if (state != null)
            {
                session.Account.Entities.Remove(state);
                Blobs(m_entities, session.Account).Remove(request.id);
                Blobs(m_settings, session.Account).Remove(request.id);
            }
            return new RemoveEntityResponse(state != null, ZippedState(session));
        }

        public SetTokenResponse SetToken(SetTokenRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            var state = session.Account.GetEntityState(request.id);
            var holder = string.IsNullOrEmpty(request.token) ? null : session.Account.GetEntityByPath(request.token);
            bool ok = state != null && !string.IsNullOrEmpty(request.token) && m_server.IsValidToken(request.token)
                && (holder == null || holder == state);
            if (ok)
                state.Token = request.token;
            return new SetTokenResponse(ok, ZippedState(session));
        }

        public SetPublishedResponse SetPublished(SetPublishedRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            var state = session.Account.GetEntityState(request.id);
            if (state != null)
                state.Published = request.published ? DateTime.Now : (DateTime?)null;
            return new SetPublishedResponse(state != null, ZippedState(session));
        }

        public MoveEntityStateResponse MoveEntityState(MoveEntityStateRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            bool ok = session.Account.Entities.MoveTo(request.oldIndex, request.newIndex);
            return new MoveEntityStateResponse(ok, ZippedState(session));
        }

        public SaveSettingsResponse SaveSettings(SaveSettingsRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            bool ok = session.Account.GetEntityState(request.guid) != null;
            if (ok)
                Blobs(m_settings, session.Account)[request.guid] = request.settingsData;
            return new SaveSettingsResponse(ok, ZippedState(session));
        }

        public LoadSettingsResponse LoadSettings(LoadSettingsRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            byte[] data;
            // A checked-in entity whose settings were never saved has the defaults: an empty
            // EntitySettings element in RalviRo's element namespace.
            if (!Blobs(m_settings, session.Account).TryGetValue(request.guid, out data) && session.Account.GetEntityState(request.guid) != null)
                data = Zip.Compress(System.Text.Encoding.UTF8.GetBytes(new XElement(XName.Get("EntitySettings", ElementSerializer.GetNamespace(typeof(EntityState)))).ToString()));
            return new LoadSettingsResponse(data);
        }

        #endregion

        #region Resources

        /// <summary>
        /// Drops the resources that no stored entity names.
        /// </summary>
        public PurgeResourcesResponse PurgeResources(PurgeResourcesRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            var texts = Blobs(m_entities, session.Account).Values
                .Select(data => System.Text.Encoding.UTF8.GetString(Zip.Decompress(data) ?? new byte[0])).ToArray();
            var unreferenced = session.Account.Resources.Where(r => !texts.Any(t => t.Contains(r.Id))).ToArray();
            RemoveResources(session.Account, unreferenced);
            return new PurgeResourcesResponse(true, ZippedState(session));
        }

        public ClearResourcesResponse ClearResources(ClearResourcesRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            RemoveResources(session.Account, session.Account.Resources.ToArray());
            return new ClearResourcesResponse(true, ZippedState(session));
        }

        private void RemoveResources(AccountState account, ResourceState[] resources)
        {
            var blobs = Blobs(m_resources, account);
            foreach (var resource in resources)
                blobs.Remove(resource.Id);
            account.Resources.RemoveRange(resources);
        }

        #endregion

        #region Transfers

        public BeginUploadResponse BeginUpload(BeginUploadRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            bool ok = request.size > 0;
            session.Upload = ok ? new byte[request.size] : null;
            return new BeginUploadResponse(ok);
        }

        /// <summary>
        /// index is the byte offset of the chunk.
        /// </summary>
        public UploadChunkResponse UploadChunk(UploadChunkRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            bool ok = session.Upload != null && request.data != null && request.index >= 0
                && request.index + request.data.Length <= session.Upload.Length;
            if (ok)
                request.data.CopyTo(session.Upload, request.index);
            return new UploadChunkResponse(ok);
        }

        /// <summary>
        /// Takes the upload buffer when it matches its checksum.
        /// </summary>
        private static UploadResult EndUpload(Session session, byte[] checksum, bool cancelled, out byte[] data)
        {
            data = session.Upload;
            session.Upload = null;
            if (cancelled)
                return UploadResult.Cancelled;
            if (data == null)
                return UploadResult.Failed;
            if (checksum == null || !checksum.SequenceEqual(Common.ComputeChecksum(data)))
                return UploadResult.Failed | UploadResult.ChecksumError;
            return UploadResult.Complete;
        }

        /// <summary>
        /// Whether the account's space takes the new weight in place of the replaced one.
        /// </summary>
        private static UploadResult CheckSpace(AccountState account, long replaced, long weight)
        {
            return account.UsedSpace - replaced + weight > account.SpaceLimit ? UploadResult.Failed | UploadResult.OutOfSpace : UploadResult.Complete;
        }

        /// <summary>
        /// What the state needs of the entity (id, revision, title, type) is read from its XML.
        /// </summary>
        public EndUploadEntityResponse EndUploadEntity(EndUploadEntityRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            var state = session.Account.GetEntityState(request.stateId);
            byte[] data;
            var result = EndUpload(session, request.checksum, request.cancelled, out data);
            if (result == UploadResult.Complete)
                result = CheckSpace(session.Account, state != null ? state.Weight : 0, data.Length);

            XElement root = null;
            if (result == UploadResult.Complete)
            {
                try
                {
                    root = XDocument.Load(new System.IO.MemoryStream(Zip.Decompress(data))).Root;
                }
                catch
                {
                    result = UploadResult.Failed;
                }
            }

            if (root != null)
            {
                Func<string, string> attribute = name =>
                {
                    var found = root.Attributes().FirstOrDefault(a => a.Name.LocalName == name || a.Name.LocalName == "Item." + name);
                    return found == null ? null : found.Value;
                };

                if (state == null)
                {
                    // The token names the entity in its address and in the account view; the
                    // state id fits the token rule, and a random one stands in when it is taken.
                    string token = request.stateId;
                    while (session.Account.GetEntityByPath(token) != null)
                        token = Common.GenerateRandomHex(4);
                    state = new EntityState { Id = request.stateId, Token = token, FirstCheckedIn = DateTime.Now };
                    session.Account.Entities.Add(state);
                }
                state.EntityId = attribute("Id");
                state.EntityRev = attribute("Rev");
                state.DisplayName = attribute("Title");
                state.TypeKey = root.Name.NamespaceName + "/" + root.Name.LocalName;
                state.Modified = DateTime.Now;
                state.CheckedIn = DateTime.Now;
                state.Weight = data.Length;
                Blobs(m_entities, session.Account)[request.stateId] = data;
            }
            return new EndUploadEntityResponse(result, ZippedState(session));
        }

        public EndUploadResourceResponse EndUploadResource(EndUploadResourceRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            var resource = session.Account.GetResourceState(request.resId);
            byte[] data;
            var result = EndUpload(session, request.checksum, request.cancelled, out data);

            byte[] plain = null;
            if (result == UploadResult.Complete)
            {
                plain = Zip.Decompress(data);
                result = plain == null ? UploadResult.Failed : CheckSpace(session.Account, resource != null ? resource.Weight : 0, plain.Length);
            }

            if (result == UploadResult.Complete)
            {
                if (resource == null)
                {
                    resource = new ResourceState { Id = request.resId };
                    session.Account.Resources.Add(resource);
                }
                resource.ContentType = request.type;
                resource.Weight = plain.Length;
                resource.CompressedWeight = data.Length;
                Blobs(m_resources, session.Account)[request.resId] = data;
            }
            return new EndUploadResourceResponse(result, ZippedState(session));
        }

        public BeginDownloadEntityResponse BeginDownloadEntity(BeginDownloadEntityRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            Blobs(m_entities, session.Account).TryGetValue(request.id, out session.Download);
            return new BeginDownloadEntityResponse(session.Download != null, session.Download != null ? session.Download.Length : 0);
        }

        public BeginDownloadResourceResponse BeginDownloadResource(BeginDownloadResourceRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            var resource = session.Account.GetResourceState(request.resId);
            Blobs(m_resources, session.Account).TryGetValue(request.resId, out session.Download);
            bool ok = session.Download != null && resource != null;
            return new BeginDownloadResourceResponse(ok, ok ? session.Download.Length : 0, ok ? resource.ContentType : null);
        }

        /// <summary>
        /// index is the byte offset of the chunk.
        /// </summary>
        public DownloadChunkResponse DownloadChunk(DownloadChunkRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            var data = session.Download;
            if (data == null || request.index < 0 || request.size < 0 || request.index + request.size > data.Length)
                return new DownloadChunkResponse(null);

            byte[] chunk = new byte[request.size];
            Array.Copy(data, request.index, chunk, 0, request.size);
            return new DownloadChunkResponse(chunk);
        }

        /// <summary>
        /// Gives the checksum of what was downloaded, for the client to compare.
        /// </summary>
        public EndDownloadResponse EndDownload(EndDownloadRequest request)
        {
            var session = GetSession(request.AuthenticationHeader);
            var data = session.Download;
            session.Download = null;
            return new EndDownloadResponse(data == null || request.cancelled ? null : Common.ComputeChecksum(data));
        }

        #endregion
    }
}
