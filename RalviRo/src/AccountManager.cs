/*
 * Singleton client-side gateway to the account SOAP service: each public operation passes a
 * private *Core method to ProcessServiceMethod, which runs it on a worker thread while the calling
 * thread waits, showing a wait dialog after five seconds. Core methods that receive server state
 * or profile bytes write them into the shared m_stateBuffer and m_profileBuffer fields, and
 * ProcessServiceMethod's finally block decompresses and loads them into State and Profile once the
 * call ends. Communication failures become entries in Messages and usually a logout, while
 * authorization faults prompt a login and retry the call once. Calls that send an
 * AuthenticationHeader depend on Login having created it.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows.Threading;

using MelbeNix;

using Solratra;

using RalviRo.AccountServiceReference;
using System.Collections.ObjectModel;
using System.Net.Mail;


namespace RalviRo
{
	//*****************************************************************************
	// AccountManager
	//*****************************************************************************

	public sealed class AccountManager : Notifier
	{
		//*****************************************
		// Singelton

		private static readonly AccountManager instance;


		//*****************************************
		// Construction


		static AccountManager()
		{
			// Created eagerly in the static constructor, so the private constructor runs on
			// whichever thread first touches AccountManager and captures that thread's dispatcher.
			instance = new AccountManager();
		}


		/// <summary>
		/// Backs Messages; ProcessServiceMethod appends one entry per handled communication
		/// failure, and nothing in this class removes entries.
		/// </summary>
		private ObservableCollection<Message> m_messages = new ObservableCollection<Message>();


		public class Message
		{
			public string Title;
			public string Text;
		}


		private AccountManager()
		{
			Dispatcher = Dispatcher.CurrentDispatcher;
			Client = new AccountServiceSoapClient();
		}


		public static AccountManager Instance 
		{
			get 
			{ 
				return instance; 
			}
		}


		//************************************************
		// Event handling

		public event EventHandler IsAuthenticatedChanged;
		public event EventHandler StateChanged;
		public event EventHandler ProfileChanged;


		//************************************************
		// Properties

		private AccountServiceSoapClient Client { get; set; }
		/// <summary>
		/// Set by LoginCore after a successful login and set to null by LogoutCore.
		/// </summary>
		public AuthenticationHeader AuthenticationHeader { get; private set; }


		private bool m_isAuthenticated;
		public bool IsAuthenticated 
		{
			get { return m_isAuthenticated; }
			set 
			{
				// IsAuthenticatedChanged is raised only when SetPropertyValue returns true.
				if (SetPropertyValue(ref m_isAuthenticated, value, "IsAuthenticated") && IsAuthenticatedChanged != null)
					IsAuthenticatedChanged(this, EventArgs.Empty);
			}
		}

		public bool HasState
		{
			get { return State != null; }
		}

		private ServerState m_state;
		public ServerState State
		{
			get { return m_state; }
			private set 
			{
				// When SetPropertyValue does not report a change, OnStateChanged is skipped, which
				// is why LogoutCore calls it directly after clearing the accounts in place.
				if (SetPropertyValue(ref m_state, value, "State"))
					OnStateChanged();
			}
		}


		void OnStateChanged()
		{
			if (StateChanged != null)
				StateChanged(this, EventArgs.Empty);

			// AccountState and HasState are computed from State, so their change notifications are
			// raised here rather than from setters of their own.
			OnPropertyChanged("AccountState");
			OnPropertyChanged("HasState");
		}
		

		public AccountState AccountState
		{
			get
			{
				if (State == null)
					return null;
				// Only the first account is exposed; a state with an empty Accounts list yields
				// null, the same as a missing state.
				return State.Accounts.FirstOrDefault();
			}
		}


		private UserProfile m_profile;
		public UserProfile Profile
		{
			get { return m_profile; }
			private set 
			{ 
				if (SetPropertyValue(ref m_profile, value, "Profile") && ProfileChanged != null)
					ProfileChanged(this, EventArgs.Empty);
			}
		}


		//*****************************************
		// CreateAccount
		
		public static NewAccountReturnCode CreateNewAccount(string username, string emailOrInvite, UserProfile profile)
		{
			// An empty username or email/invite returns Undefined before any serialization or
			// network traffic.
			if (string.IsNullOrEmpty(emailOrInvite) || string.IsNullOrEmpty(username))
				return NewAccountReturnCode.Undefined;

			// The profile is serialized and compressed on the calling thread; the worker thread
			// only sends the bytes.
			byte[] data = Zip.Compress(ElementSerializer.Instance.ToByteArray(profile));

			return Instance.ProcessServiceMethod(Instance.CreateNewAccountCore, username, emailOrInvite, data);
		}

		private NewAccountReturnCode CreateNewAccountCore(string username, string emailOrInvite, byte[] profileData)
		{
			return Client.CreateNewAccount(username, emailOrInvite, profileData);
		}


		//*****************************************
		// ResetPassword
		
		public static bool ResetPassword(MailAddress email)
		{
			return Instance.ProcessServiceMethod(Instance.ResetPasswordCore, email.Address);
		}

		private bool ResetPasswordCore(string emailString)
		{
			return Client.ResetPassword(emailString);
		}


		//*****************************************
		// ChangePasscode
		
		public static bool ChangePasscode(string oldPasscode, string newPasscode)
		{
			return Instance.ProcessServiceMethod(Instance.ChangePasscodeCore, oldPasscode, newPasscode);
		}

		private bool ChangePasscodeCore(string oldPasscode, string newPasscode)
		{
			// Both passcodes are scrambled before being sent, the same way LoginCore treats the
			// login passcode.
			oldPasscode = Common.Scramble(oldPasscode);
			newPasscode = Common.Scramble(newPasscode);
			// The out parameter fills the shared m_stateBuffer, which ProcessServiceMethod's
			// finally block loads into State after this returns.
			return Client.ChangePasscode(AuthenticationHeader, oldPasscode, newPasscode, out m_stateBuffer);
		}

	
		//**************************************
		// SendInvitation

		public static bool SendInvitation(MailAddress to, string message)
		{
			return Instance.ProcessServiceMethod(Instance.SendInvitationCore, to.Address, message);
		}

		private bool SendInvitationCore(string emailString, string message)
		{
			return Client.SendInvitation(AuthenticationHeader, emailString, message, out m_stateBuffer);
		}


		//**************************************
		// RegainInvitations

		public static int RegainInvitations()
		{
			return Instance.ProcessServiceMethod(Instance.RegainInvitationsCore);
		}

		private int RegainInvitationsCore()
		{
			return Client.RegainInvitations(AuthenticationHeader, out m_stateBuffer);
		}


		//*******************************************
		// Ping

		public static void BeginPing()
		{
			// PingThread runs on a new thread without ProcessServiceMethod, so there is no wait
			// dialog, no Messages entry and no logout on failure.
			ThreadStart ts = new ThreadStart(Instance.PingThread);
			Thread t = new Thread(ts);
			t.Start();
		}

		public event Action AsyncPingSucceeded;
		public event Action AsyncPingFailed;

		private void PingThread()
		{
			if (PingCore())
			{
				// Both ping events are raised on the ping thread, not on the dispatcher thread.
				if (AsyncPingSucceeded != null)
					AsyncPingSucceeded();
			}
			else
			{
				if (AsyncPingFailed != null)
					AsyncPingFailed();
			}
		}

		public static bool Ping()
		{
			return Instance.PingCore();
		}

		private bool PingCore()		
		{
			try
			{
				// A successful ping also refreshes State from the returned bytes; any exception,
				// including one from LoadState, counts as a failed ping.
				LoadState(Client.Ping());
				return true;
			}
			catch 
			{ 
				return false; 
			}			
		}


		//*******************************************
		// Login
		
		public static LoginResult Login(string passcode, Guid appId, Version appVersion)
		{
			// LoginCore puts the returned state and profile into the shared buffers, and
			// ProcessServiceMethod's finally block has loaded them before it returns, so the
			// checks below see the fresh State.
			LoginResult res = Instance.ProcessServiceMethod(Instance.LoginCore, passcode, appId, appVersion.ToString());
	
			if (res == LoginResult.Successful)
			{
				// A Successful result is turned into Error unless the session header, a state and
				// at least one account are all present; IsAuthenticated then stays unchanged.
				if (AccountManager.Instance.AuthenticationHeader == null || AccountManager.Instance.State == null || AccountManager.Instance.AccountState == null)
					return LoginResult.Error;

				Instance.IsAuthenticated = true;
			}

			return res;
		}

		private LoginResult LoginCore(string passcode, Guid appId, string appVersion)
		{
			LoginResult res = LoginResult.Undefined;
			passcode = Common.Scramble(passcode);
			Guid sessionId = Client.Login(appId, appVersion, passcode, out m_stateBuffer, out m_profileBuffer, out res);
			// The header is replaced only when the server reports success with a non-empty session
			// id; otherwise any earlier header is kept.
			if (res == LoginResult.Successful && sessionId != Guid.Empty)
			{
				AuthenticationHeader = new AuthenticationHeader();
				AuthenticationHeader.Accesscode = sessionId;
			}

			return res;
		}


		//*******************************************
		// Logout
		
		public static bool Logout()
		{
			// Calls the client directly instead of through ProcessServiceMethod, whose error
			// handlers themselves call Logout.
			return Instance.LogoutCore();
		}

		private bool LogoutCore()
		{ 
			TimeSpan to = Client.InnerChannel.OperationTimeout;
			// The logout request gets at most three seconds, and the previous timeout is restored
			// afterwards because any error is swallowed before that line.
			Client.InnerChannel.OperationTimeout = TimeSpan.FromSeconds(3);
			try
			{
				Client.Logout(AuthenticationHeader);
			}
			catch 
			{ 
			}
			Client.InnerChannel.OperationTimeout = to;

			AuthenticationHeader = null;
			Profile = null;
			if (State != null)
				State.Accounts.Clear();
			OnStateChanged();
			// IsAuthenticated is cleared last, so IsAuthenticatedChanged handlers already see a
			// null header and profile and no accounts.
			IsAuthenticated = false;
			return true;
		}


		//*******************************************
		// GetState

		public static bool UpdateState()
		{ 
			byte[] data = Instance.ProcessServiceMethod(Instance.GetStateCore);
			// Returns false when the call failed and gave null, or when the bytes do not
			// deserialize to a ServerState.
			return Instance.LoadState(data);
		}
		
		private byte[] GetStateCore()
		{ 
			return Client.GetState(AuthenticationHeader);
		}


		//***************************************************
		// ProcessServiceMethod

		#region ProcessServiceMethod

		public bool ProcessServiceMethod(Func<bool> handler)
		{
			// Each shorter overload wraps its handler in a four-argument lambda and pads the
			// unused arguments with null, so every call goes through the implementation below.
			return ProcessServiceMethod<bool, object, object, object, object>((a1, a2, a3, a4) => handler.Invoke(), null, null, null, null);
		}

		public RT ProcessServiceMethod<RT>(Func<RT> handler)
		{
			return ProcessServiceMethod<RT, object, object, object, object>((a1, a2, a3, a4) => handler.Invoke(), null, null, null, null);
		}

		public RT ProcessServiceMethod<RT, T1>(Func<T1, RT> handler, T1 arg1)
		{
			return ProcessServiceMethod<RT, T1, object, object, object>((a1, a2, a3, a4) => handler.Invoke(a1), arg1, null, null, null);
		}

		public RT ProcessServiceMethod<RT, T1, T2>(Func<T1, T2, RT> handler, T1 arg1, T2 arg2)
		{
			return ProcessServiceMethod<RT, T1, T2, object, object>((a1, a2, a3, a4) => handler.Invoke(a1, a2), arg1, arg2, null, null);
		}

		public RT ProcessServiceMethod<RT, T1, T2, T3>(Func<T1, T2, T3, RT> handler, T1 arg1, T2 arg2, T3 arg3)
		{
			return ProcessServiceMethod<RT, T1, T2, T3, object>((a1, a2, a3, a4) => handler.Invoke(a1, a2, a3), arg1, arg2, arg3, null);
		}



		public Dispatcher Dispatcher { get; private set; }

		private bool m_isWorking = false;
		public bool IsWorking 
		{
			get { return m_isWorking; }
			private set { SetPropertyValue(ref m_isWorking, value, "IsWorking"); }
		}

		public ObservableCollection<Message> Messages { get { return m_messages; } }

		public RT ProcessServiceMethod<RT, T1, T2, T3, T4>(Func<T1, T2, T3, T4, RT> handler, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
		{
			try
			{
				IsWorking = true;
				// The application menu stays disabled for the duration of the call and is
				// re-enabled in finally, even when an exception escapes.
				App.CurrentApp.IsMenuEnabled = false;

				// Run executes the handler on a worker thread and blocks this one; a handler
				// exception is stored in tp.Exception and rethrown here so the catch clauses below
				// can classify it.
				ThreadParams<RT, T1, T2, T3, T4> tp = Run(handler, arg1, arg2, arg3, arg4);
				if (tp.Exception != null)
					throw tp.Exception;

				return tp.Result;
			}
			catch (TimeoutException)
			{
				// Timeout, endpoint and protocol failures each record a message, sign out and
				// return default(RT), for example false for bool or null for byte[].
				m_messages.Add(new Message() { Title = "Server was not responding!", Text = "Server was not responding!" });
				AccountManager.Logout();
				return default(RT);
			}
			catch (EndpointNotFoundException)
			{
				m_messages.Add(new Message() { Title = "Server was not found!", Text = "Server was not found!" });
				AccountManager.Logout();
				return default(RT);
			}
			catch (ProtocolException)
			{
				m_messages.Add(new Message() { Title ="Protocol error!", Text = "Server did not understand this request! Do you have the latest version of this software?" });
				AccountManager.Logout();
				return default(RT);
			}
			catch (FaultException error)
			{
				// FaultException is caught before CommunicationException, its base class. A fault
				// counts as an authorization problem when no one is signed in or its code is
				// UnauthorizedAccess; any other fault only records a message and keeps the
				// session.
				if (!IsAuthenticated || (error.Code != null && error.Code.Name == "UnauthorizedAccess"))
				{
					if (IsAuthenticated)
						AccountManager.Logout();

					// If the user completes the login dialog, the call runs once more; an
					// exception from that second attempt is not classified by these handlers and
					// propagates to the caller after finally runs.
					if (App.CurrentApp.ShowLoginDialog(false) == true)
					{
						ThreadParams<RT, T1, T2, T3, T4> tp = Run(handler, arg1, arg2, arg3, arg4);
						if (tp.Exception != null)
							throw tp.Exception;

						return tp.Result;
					}
				}
				else
				{
					m_messages.Add(new Message() { Title = error.GetType().FullName, Text = error.Message });
				}

				return default(RT);
			}
			catch (CommunicationException error)
			{
				// Catches the remaining channel failures; EndpointNotFoundException and
				// ProtocolException derive from CommunicationException, so their clauses must stay
				// above this one.
				m_messages.Add(new Message() { Title = error.GetType().FullName, Text = "Server connection could not be established!" });
				AccountManager.Logout();
				return default(RT);
			}
			finally
			{
				// Loads whatever the Core method wrote into the shared buffers, even after a
				// failure, then nulls them so a later call never reloads old bytes.
				LoadState(m_stateBuffer);
				m_stateBuffer = null;

				LoadProfile(m_profileBuffer);
				m_profileBuffer = null;

				IsWorking = false;
				App.CurrentApp.IsMenuEnabled = true;

			}			
		}

		private ThreadParams<RT, T1, T2, T3, T4> Run<RT, T1, T2, T3, T4>(Func<T1, T2, T3, T4, RT> handler, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
		{
			ParameterizedThreadStart ts = new ParameterizedThreadStart(ProcessServiceMethodThread<RT, T1, T2, T3, T4>);
			Thread t = new Thread(ts);

			ThreadParams<RT, T1, T2, T3, T4> tp = new ThreadParams<RT, T1, T2, T3, T4>()
			{
				Handler = handler, Arg1 = arg1, Arg2 = arg2, Arg3 = arg3, Arg4 = arg4
			};			

			IsWorking = true;
			t.Start(tp);
			
			// If the worker has not finished within 5000 ms, the wait dialog is shown with
			// tp.Done, which the worker signals when it ends.
			if (!t.Join(5000))
				App.CurrentApp.ShowWaitDialog(tp.Done);

			IsWorking = false;
			return tp;
		}

		/// <summary>
		/// Carries the handler, its arguments and the outcome between the calling thread and the
		/// worker thread.
		/// </summary>
		public class ThreadParams<RT, T1, T2, T3, T4>
		{
			public ThreadParams()
			{
				// Starts unsignaled; ProcessServiceMethodThread sets it once, after the handler
				// has returned or thrown.
				Done = new AutoResetEvent(false);
			}

			public Func<T1, T2, T3, T4, RT> Handler { get; set; }
			public T1 Arg1 { get; set; }
			public T2 Arg2 { get; set; }
			public T3 Arg3 { get; set; }
			public T4 Arg4 { get; set; }
			public RT Result { get; set; }			
			public AutoResetEvent Done { get; private set; }
			public Exception Exception { get; set; }
		}

		void ProcessServiceMethodThread<RT, T1, T2, T3, T4>(object p)
		{
			ThreadParams<RT, T1, T2, T3, T4> res = p as ThreadParams<RT, T1, T2, T3, T4>;

			try
			{
				res.Result = res.Handler(res.Arg1, res.Arg2, res.Arg3, res.Arg4);
			}
			catch (Exception ex)
			{
				// The exception is stored rather than thrown, so it can cross back to the calling
				// thread, where ProcessServiceMethod rethrows it.
				res.Exception = ex;
			}
			finally
			{
				// Set in finally so completion is signaled on success and on failure alike.
				res.Done.Set();
			}
		}

		#endregion

		//************************************************************
		// LoadState

		public byte[] m_stateBuffer;

		/// <summary>
		/// Null or empty data, and bytes that do not deserialize into a ServerState, return false
		/// and leave State as it was.
		/// </summary>
		private bool LoadState(byte[] data)
		{
			if (data != null && data.Length > 0)
			{
				ServerState state = ElementSerializer.Instance.FromByteArray(Zip.Decompress(data)) as ServerState;

				if (state != null)
				{
					// if this server is a simple based server.
					if (state.Accounts.Count == 0 && State != null && State.Accounts.Count > 0)
					{
						// When the new state lists no accounts but the current one does, the first
						// current account is detached with TryRemove and moved across. For
						// example, if the current state holds account A and a ping returns zero
						// accounts, the new State holds A and AccountState stays non-null.
						AccountState acc = State.Accounts.First();
						acc.TryRemove();
						state.Accounts.Add(acc);
					}

					// LoadState also runs on worker threads, from PingThread and the
					// EndUpload*Core methods, so StateChanged can be raised there.
					State = state;
					return true;
				}
			}

			return false;
		}

		//************************************************************
		// LoadProfile

		private byte[] m_profileBuffer;

		/// <summary>
		/// Null, empty or non-UserProfile data leaves Profile untouched.
		/// </summary>
		private void LoadProfile(byte[] data)
		{
			if (data != null && data.Length > 0)
			{
				UserProfile prof = ElementSerializer.Instance.FromByteArray(Zip.Decompress(data)) as UserProfile;
				if (prof != null)
					Profile = prof;
			}
		}
	
		
		//**************************************
		// SetToken

		public static bool SetToken(string stateId, string token)
		{
			return Instance.ProcessServiceMethod(Instance.SetTokenCore, stateId, token);
		}

		private bool SetTokenCore(string stateId, string token)
		{
			return Client.SetToken(AuthenticationHeader, stateId, token, out m_stateBuffer);
		}


		//**************************************
		// SetPublished

		public static bool SetPublished(string stateId, bool published)
		{
			return Instance.ProcessServiceMethod(Instance.SetPublishedCore, stateId, published);
		}

		private bool SetPublishedCore(string stateId, bool published)
		{
			return Client.SetPublished(AuthenticationHeader, stateId, published, out m_stateBuffer);
		}


		//**************************************
		// RemoveEntityState

		public static bool RemoveEntity(string stateId)
		{
			return Instance.ProcessServiceMethod(Instance.RemoveEntityCore, stateId);
		}

		private bool RemoveEntityCore(string stateId)
		{
			return Client.RemoveEntity(AuthenticationHeader, stateId, out m_stateBuffer);
		}

	
		//*****************************************
		// LoadUserProfile

		public static void LoadProfile()
		{
			// The bytes are parsed into Profile as soon as the call returns.
			Instance.LoadProfile(Instance.ProcessServiceMethod(Instance.LoadProfileCore));
		}

		private byte[] LoadProfileCore()
		{
			return Client.LoadProfile(AuthenticationHeader);
		}


		//*****************************************
		// SaveUserProfile

		public static bool SaveProfile(UserProfile profile)
		{
			byte[] data = Zip.Compress(ElementSerializer.Instance.ToByteArray(profile));
			return Instance.ProcessServiceMethod(Instance.SaveProfileCore, data);
		}

		private bool SaveProfileCore(byte[] profile)
		{
			return Client.SaveProfile(AuthenticationHeader, profile, out m_stateBuffer, out m_profileBuffer);
		}

		//*****************************************
		// Download


		private byte[] Download(int totalSize)
		{
			// The buffer is sized up front; if DownloadChunkCore returns null, the loop stops and
			// the remaining bytes stay zero.
			byte[] data = new byte[totalSize];
			Chunkifier c = new Chunkifier(data);

			for (int i = 0; i < c.Chunks; i++)
			{
				double percent;
				int size;
				byte[] chunk = c.GetChunk(i, out size, out percent);

				// The Core method is called directly, so each chunk request runs on the current
				// thread without ProcessServiceMethod's worker, wait dialog or error handling; the
				// offset is i * ChunkSize, for example 8192 for chunk 2 with 4096-byte chunks.
				chunk = DownloadChunkCore(i * c.ChunkSize, size);
				if (chunk == null)
					break;

				chunk.CopyTo(data, i * c.ChunkSize);			
			}

			return data;
		}

		public class DownloadInfo
		{
			public int Size;
			public string ContentType;
		}

		public DownloadInfo BeginDownloadResource(string resId)
		{
			return ProcessServiceMethod(BeginDownloadResourceCore, resId);
		}

		internal DownloadInfo BeginDownloadResourceCore(string resId)
		{
			int size;
			string contentType;
			// A false answer from the server becomes null, the same value a handled communication
			// failure yields through ProcessServiceMethod.
			if (Client.BeginDownloadResource(AuthenticationHeader, resId, out size, out contentType))
				return new DownloadInfo() { Size = size, ContentType = contentType };
			
			return null;
		}

		public int BeginDownloadEntity(string stateId)
		{
			return ProcessServiceMethod(BeginDownloadEntityCore, stateId);
		}

		internal int BeginDownloadEntityCore(string stateId)
		{
			int size;
			if (Client.BeginDownloadEntity(AuthenticationHeader, stateId, out size))
				return size;

			// -1 marks a refused entity download; a handled communication failure yields
			// default(int), which is 0.
			return -1;
		}

		public byte[] EndDownload(bool cancelled)
		{
			return ProcessServiceMethod(EndDownloadCore, cancelled);
		}

		internal byte[] EndDownloadCore(bool cancelled)
		{
			return Client.EndDownload(AuthenticationHeader, cancelled);
		}

		public byte[] DownloadChunk(int index, int size)
		{
			return ProcessServiceMethod(DownloadChunkCore, index, size);
		}

		internal byte[] DownloadChunkCore(int index, int size)
		{
			return Client.DownloadChunk(AuthenticationHeader, index, size);
		}


		//*****************************************
		// Upload

		public bool BeginUpload(int size)
		{
			return ProcessServiceMethod(BeginUploadCore, size);
		}

		internal bool BeginUploadCore(int size)
		{
			return Client.BeginUpload(AuthenticationHeader, size);
		}


		public bool UploadChunk(byte[] data, int index)
		{
			return ProcessServiceMethod(UploadChunkCore, data, index);
		}

		internal bool UploadChunkCore(byte[] data, int index)
		{
			return Client.UploadChunk(AuthenticationHeader, data, index);
		}

		public UploadResult EndUploadResource(string resId, string type, byte[] checksum, bool cancelled)
		{
			return ProcessServiceMethod(EndUploadResourceCore, resId, type, checksum, cancelled);
		}

		internal UploadResult EndUploadResourceCore(string resId, string type, byte[] checksum, bool cancelled)
		{
			// The state goes into a local rather than m_stateBuffer and is loaded in this method's
			// own finally on the worker thread; if the call throws, state is still null and
			// LoadState ignores it.
			byte[] state = null;
			try
			{
				return Client.EndUploadResource(AuthenticationHeader, resId, type, checksum, cancelled, out state);
			}
			finally
			{
				LoadState(state);
			}
		}

		public UploadResult EndUploadEntity(string stateId, byte[] checksum, bool cancelled)
		{
			return ProcessServiceMethod(EndUploadEntityCore, stateId, checksum, cancelled);
		}

		internal UploadResult EndUploadEntityCore(string stateId, byte[] checksum, bool cancelled)
		{
			byte[] state = null;
			try
			{
				return Client.EndUploadEntity(AuthenticationHeader, stateId, checksum, cancelled, out state);
			}
			finally
			{
				LoadState(state);
			}
		}
		
		private bool Upload(byte[] data)
		{
			Chunkifier c = new Chunkifier(data);

			for (int i = 0; i < c.Chunks; i++)
			{
				double percent;
				int size;
				byte[] chunk = c.GetChunk(i, out size, out percent);

				// Each chunk is sent with its byte offset i * ChunkSize, directly on the current
				// thread; the first refused chunk ends the upload with false.
				if (!UploadChunkCore(chunk, i * c.ChunkSize))
					return false;
			}

			return true;
		}


		//*****************************************
		// ClearResources

		public static bool ClearResources()
		{
			return Instance.ProcessServiceMethod(Instance.ClearResourcesCore);
		}

		private bool ClearResourcesCore()
		{
			return Client.ClearResources(AuthenticationHeader, out m_stateBuffer);
		}


		//*****************************************
		// PurgeResources

		public static bool PurgeResources()
		{
			return Instance.ProcessServiceMethod(Instance.PurgeResourcesCore);
		}

		private bool PurgeResourcesCore()
		{
			return Client.PurgeResources(AuthenticationHeader, out m_stateBuffer);
		}


		//*****************************************
		// ContactAnonymous

		public static bool ContactAnonymous(string about, string message)
		{
			return Instance.ProcessServiceMethod(Instance.ContactAnonymousCore, about, message);
		}

		private bool ContactAnonymousCore(string about, string message)
		{
			return Client.ContactAnonymous(about, message);
		}

		//*****************************************
		// ContactAuthenticated

		public static bool ContactAuthenticated(string about, string message)
		{
			return Instance.ProcessServiceMethod(Instance.ContactAuthenticatedCore, about, message);
		}

		private bool ContactAuthenticatedCore(string about, string message)
		{
			return Client.ContactAuthenticated(Instance.AuthenticationHeader, about, message);
		}


		//*****************************************
		// LoadEntitySettings

		public static EntitySettings LoadSettings(string stateId)
		{
			byte[] data = Instance.ProcessServiceMethod(Instance.LoadSettingsCore, stateId);
			// The returned bytes are decompressed and deserialized on the calling thread; a result
			// that is not EntitySettings comes back as null.
			return ElementSerializer.Instance.FromByteArray(Zip.Decompress(data)) as EntitySettings;
		}

		private byte[] LoadSettingsCore(string stateId)
		{
			return Client.LoadSettings(AuthenticationHeader, stateId);
		}


		//*****************************************
		// SaveEntitySettings

		public static bool SaveSettings(string stateId, EntitySettings settings)
		{
			byte[] data = Zip.Compress(ElementSerializer.Instance.ToByteArray(settings));
			return Instance.ProcessServiceMethod(Instance.SaveSettingsCore, stateId, data);
		}

		private bool SaveSettingsCore(string stateId, byte[] data)
		{
			return Client.SaveSettings(AuthenticationHeader, stateId, data, out m_stateBuffer);
		}


		//*****************************************
		// Move

		public static bool Move(int oldIndex, int newIndex)
		{
			// Negative or identical indices return false without contacting the server, because &&
			// stops before ProcessServiceMethod.
			return (oldIndex >= 0 && newIndex >= 0 && oldIndex != newIndex && Instance.ProcessServiceMethod(Instance.MoveCore, oldIndex, newIndex));
		}

		private bool MoveCore(int oldIndex, int newIndex)
		{
			return Client.MoveEntityState(AuthenticationHeader, oldIndex, newIndex, out m_stateBuffer);
		}


		//****
		// NavigateTo

		public static bool NavigateTo(EntityState es)
		{
			try
			{
				// Opens the entity URL with the system's default handler; any exception, including
				// one from a null Url, returns false.
				Process.Start(es.Url.AbsoluteUri);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static bool NavigateTo(string userName, string fileName)
		{
			try
			{
				// The leading slash makes the path replace BaseUrl's path, so a base whose path is
				// /app/ still gives /accounts/u/f.png for user u and file f.png; a null State
				// throws and returns false.
				Uri url = new Uri(Instance.State.BaseUrl, "/accounts/" + userName + "/" + fileName);
				Process.Start(url.AbsoluteUri);
				return true;
			}
			catch
			{
				return false;
			}
		}

	}
}
