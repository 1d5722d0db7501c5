namespace RalviRo.AccountServiceReference {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class AccountServiceSoapClient : System.ServiceModel.ClientBase<RalviRo.AccountServiceReference.AccountServiceSoap>, RalviRo.AccountServiceReference.AccountServiceSoap {
        
        public AccountServiceSoapClient() {
        }
        
        public AccountServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AccountServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AccountServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AccountServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.PingResponse RalviRo.AccountServiceReference.AccountServiceSoap.Ping(RalviRo.AccountServiceReference.PingRequest request) {
            return base.Channel.Ping(request);
        }
        
        public byte[] Ping() {
            RalviRo.AccountServiceReference.PingRequest inValue = new RalviRo.AccountServiceReference.PingRequest();
            RalviRo.AccountServiceReference.PingResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).Ping(inValue);
            return retVal.PingResult;
        }
        
        public bool ContactAnonymous(string about, string message) {
            return base.Channel.ContactAnonymous(about, message);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.ContactAuthenticatedResponse RalviRo.AccountServiceReference.AccountServiceSoap.ContactAuthenticated(RalviRo.AccountServiceReference.ContactAuthenticatedRequest request) {
            return base.Channel.ContactAuthenticated(request);
        }
        
        public bool ContactAuthenticated(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string about, string message) {
            RalviRo.AccountServiceReference.ContactAuthenticatedRequest inValue = new RalviRo.AccountServiceReference.ContactAuthenticatedRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.about = about;
            inValue.message = message;
            RalviRo.AccountServiceReference.ContactAuthenticatedResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).ContactAuthenticated(inValue);
            return retVal.ContactAuthenticatedResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.LoginResponse RalviRo.AccountServiceReference.AccountServiceSoap.Login(RalviRo.AccountServiceReference.LoginRequest request) {
            return base.Channel.Login(request);
        }
        
        public System.Guid Login(System.Guid appId, string appVersion, string passcode, out byte[] state, out byte[] profile, out RalviRo.AccountServiceReference.LoginResult result) {
            RalviRo.AccountServiceReference.LoginRequest inValue = new RalviRo.AccountServiceReference.LoginRequest();
            inValue.appId = appId;
            inValue.appVersion = appVersion;
            inValue.passcode = passcode;
            RalviRo.AccountServiceReference.LoginResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).Login(inValue);
            state = retVal.state;
            profile = retVal.profile;
            result = retVal.result;
            return retVal.LoginResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.LogoutResponse RalviRo.AccountServiceReference.AccountServiceSoap.Logout(RalviRo.AccountServiceReference.LogoutRequest request) {
            return base.Channel.Logout(request);
        }
        
        public void Logout(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader) {
            RalviRo.AccountServiceReference.LogoutRequest inValue = new RalviRo.AccountServiceReference.LogoutRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).Logout(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.CreateNewAccountResponse RalviRo.AccountServiceReference.AccountServiceSoap.CreateNewAccount(RalviRo.AccountServiceReference.CreateNewAccountRequest request) {
            return base.Channel.CreateNewAccount(request);
        }
        
        public RalviRo.AccountServiceReference.NewAccountReturnCode CreateNewAccount(string username, string emailOrInvite, byte[] profileData) {
            RalviRo.AccountServiceReference.CreateNewAccountRequest inValue = new RalviRo.AccountServiceReference.CreateNewAccountRequest();
            inValue.username = username;
            inValue.emailOrInvite = emailOrInvite;
            inValue.profileData = profileData;
            RalviRo.AccountServiceReference.CreateNewAccountResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).CreateNewAccount(inValue);
            return retVal.CreateNewAccountResult;
        }
        
        public bool ResetPassword(string emailString) {
            return base.Channel.ResetPassword(emailString);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.SendInvitationResponse RalviRo.AccountServiceReference.AccountServiceSoap.SendInvitation(RalviRo.AccountServiceReference.SendInvitationRequest request) {
            return base.Channel.SendInvitation(request);
        }
        
        public bool SendInvitation(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string toEmail, string message, out byte[] state) {
            RalviRo.AccountServiceReference.SendInvitationRequest inValue = new RalviRo.AccountServiceReference.SendInvitationRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.toEmail = toEmail;
            inValue.message = message;
            RalviRo.AccountServiceReference.SendInvitationResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).SendInvitation(inValue);
            state = retVal.state;
            return retVal.SendInvitationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.RegainInvitationsResponse RalviRo.AccountServiceReference.AccountServiceSoap.RegainInvitations(RalviRo.AccountServiceReference.RegainInvitationsRequest request) {
            return base.Channel.RegainInvitations(request);
        }
        
        public int RegainInvitations(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, out byte[] state) {
            RalviRo.AccountServiceReference.RegainInvitationsRequest inValue = new RalviRo.AccountServiceReference.RegainInvitationsRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            RalviRo.AccountServiceReference.RegainInvitationsResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).RegainInvitations(inValue);
            state = retVal.state;
            return retVal.RegainInvitationsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.ChangePasscodeResponse RalviRo.AccountServiceReference.AccountServiceSoap.ChangePasscode(RalviRo.AccountServiceReference.ChangePasscodeRequest request) {
            return base.Channel.ChangePasscode(request);
        }
        
        public bool ChangePasscode(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string oldPasscode, string newPasscode, out byte[] state) {
            RalviRo.AccountServiceReference.ChangePasscodeRequest inValue = new RalviRo.AccountServiceReference.ChangePasscodeRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.oldPasscode = oldPasscode;
            inValue.newPasscode = newPasscode;
            RalviRo.AccountServiceReference.ChangePasscodeResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).ChangePasscode(inValue);
            state = retVal.state;
            return retVal.ChangePasscodeResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.LoadProfileResponse RalviRo.AccountServiceReference.AccountServiceSoap.LoadProfile(RalviRo.AccountServiceReference.LoadProfileRequest request) {
            return base.Channel.LoadProfile(request);
        }
        
        public byte[] LoadProfile(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader) {
            RalviRo.AccountServiceReference.LoadProfileRequest inValue = new RalviRo.AccountServiceReference.LoadProfileRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            RalviRo.AccountServiceReference.LoadProfileResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).LoadProfile(inValue);
            return retVal.LoadProfileResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.SaveProfileResponse RalviRo.AccountServiceReference.AccountServiceSoap.SaveProfile(RalviRo.AccountServiceReference.SaveProfileRequest request) {
            return base.Channel.SaveProfile(request);
        }
        
        public bool SaveProfile(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, byte[] data, out byte[] state, out byte[] profile) {
            RalviRo.AccountServiceReference.SaveProfileRequest inValue = new RalviRo.AccountServiceReference.SaveProfileRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.data = data;
            RalviRo.AccountServiceReference.SaveProfileResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).SaveProfile(inValue);
            state = retVal.state;
            profile = retVal.profile;
            return retVal.SaveProfileResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.EndUploadEntityResponse RalviRo.AccountServiceReference.AccountServiceSoap.EndUploadEntity(RalviRo.AccountServiceReference.EndUploadEntityRequest request) {
            return base.Channel.EndUploadEntity(request);
        }
        
        public RalviRo.AccountServiceReference.UploadResult EndUploadEntity(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string stateId, byte[] checksum, bool cancelled, out byte[] state) {
            RalviRo.AccountServiceReference.EndUploadEntityRequest inValue = new RalviRo.AccountServiceReference.EndUploadEntityRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.stateId = stateId;
            inValue.checksum = checksum;
            inValue.cancelled = cancelled;
            RalviRo.AccountServiceReference.EndUploadEntityResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).EndUploadEntity(inValue);
            state = retVal.state;
            return retVal.EndUploadEntityResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.BeginDownloadEntityResponse RalviRo.AccountServiceReference.AccountServiceSoap.BeginDownloadEntity(RalviRo.AccountServiceReference.BeginDownloadEntityRequest request) {
            return base.Channel.BeginDownloadEntity(request);
        }
        
        public bool BeginDownloadEntity(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string id, out int size) {
            RalviRo.AccountServiceReference.BeginDownloadEntityRequest inValue = new RalviRo.AccountServiceReference.BeginDownloadEntityRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.id = id;
            RalviRo.AccountServiceReference.BeginDownloadEntityResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).BeginDownloadEntity(inValue);
            size = retVal.size;
            return retVal.BeginDownloadEntityResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.RemoveEntityResponse RalviRo.AccountServiceReference.AccountServiceSoap.RemoveEntity(RalviRo.AccountServiceReference.RemoveEntityRequest request) {
            return base.Channel.RemoveEntity(request);
        }
        
        public bool RemoveEntity(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string id, out byte[] state) {
            RalviRo.AccountServiceReference.RemoveEntityRequest inValue = new RalviRo.AccountServiceReference.RemoveEntityRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.id = id;
            RalviRo.AccountServiceReference.RemoveEntityResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).RemoveEntity(inValue);
            state = retVal.state;
            return retVal.RemoveEntityResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.GetStateResponse RalviRo.AccountServiceReference.AccountServiceSoap.GetState(RalviRo.AccountServiceReference.GetStateRequest request) {
            return base.Channel.GetState(request);
        }
        
        public byte[] GetState(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader) {
            RalviRo.AccountServiceReference.GetStateRequest inValue = new RalviRo.AccountServiceReference.GetStateRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            RalviRo.AccountServiceReference.GetStateResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).GetState(inValue);
            return retVal.GetStateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.SetTokenResponse RalviRo.AccountServiceReference.AccountServiceSoap.SetToken(RalviRo.AccountServiceReference.SetTokenRequest request) {
            return base.Channel.SetToken(request);
        }
        
        public bool SetToken(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string id, string token, out byte[] state) {
            RalviRo.AccountServiceReference.SetTokenRequest inValue = new RalviRo.AccountServiceReference.SetTokenRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.id = id;
            inValue.token = token;
            RalviRo.AccountServiceReference.SetTokenResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).SetToken(inValue);
            state = retVal.state;
            return retVal.SetTokenResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.SetPublishedResponse RalviRo.AccountServiceReference.AccountServiceSoap.SetPublished(RalviRo.AccountServiceReference.SetPublishedRequest request) {
            return base.Channel.SetPublished(request);
        }
        
        public bool SetPublished(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string id, bool published, out byte[] state) {
            RalviRo.AccountServiceReference.SetPublishedRequest inValue = new RalviRo.AccountServiceReference.SetPublishedRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.id = id;
            inValue.published = published;
            RalviRo.AccountServiceReference.SetPublishedResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).SetPublished(inValue);
            state = retVal.state;
            return retVal.SetPublishedResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.BeginDownloadResourceResponse RalviRo.AccountServiceReference.AccountServiceSoap.BeginDownloadResource(RalviRo.AccountServiceReference.BeginDownloadResourceRequest request) {
            return base.Channel.BeginDownloadResource(request);
        }
        
        public bool BeginDownloadResource(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string resId, out int size, out string contentType) {
            RalviRo.AccountServiceReference.BeginDownloadResourceRequest inValue = new RalviRo.AccountServiceReference.BeginDownloadResourceRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.resId = resId;
            RalviRo.AccountServiceReference.BeginDownloadResourceResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).BeginDownloadResource(inValue);
            size = retVal.size;
            contentType = retVal.contentType;
            return retVal.BeginDownloadResourceResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.DownloadChunkResponse RalviRo.AccountServiceReference.AccountServiceSoap.DownloadChunk(RalviRo.AccountServiceReference.DownloadChunkRequest request) {
            return base.Channel.DownloadChunk(request);
        }
        
        public byte[] DownloadChunk(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, int index, int size) {
            RalviRo.AccountServiceReference.DownloadChunkRequest inValue = new RalviRo.AccountServiceReference.DownloadChunkRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.index = index;
            inValue.size = size;
            RalviRo.AccountServiceReference.DownloadChunkResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).DownloadChunk(inValue);
            return retVal.DownloadChunkResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.EndDownloadResponse RalviRo.AccountServiceReference.AccountServiceSoap.EndDownload(RalviRo.AccountServiceReference.EndDownloadRequest request) {
            return base.Channel.EndDownload(request);
        }
        
        public byte[] EndDownload(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, bool cancelled) {
            RalviRo.AccountServiceReference.EndDownloadRequest inValue = new RalviRo.AccountServiceReference.EndDownloadRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.cancelled = cancelled;
            RalviRo.AccountServiceReference.EndDownloadResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).EndDownload(inValue);
            return retVal.EndDownloadResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.BeginUploadResponse RalviRo.AccountServiceReference.AccountServiceSoap.BeginUpload(RalviRo.AccountServiceReference.BeginUploadRequest request) {
            return base.Channel.BeginUpload(request);
        }
        
        public bool BeginUpload(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, int size) {
            RalviRo.AccountServiceReference.BeginUploadRequest inValue = new RalviRo.AccountServiceReference.BeginUploadRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.size = size;
            RalviRo.AccountServiceReference.BeginUploadResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).BeginUpload(inValue);
            return retVal.BeginUploadResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.UploadChunkResponse RalviRo.AccountServiceReference.AccountServiceSoap.UploadChunk(RalviRo.AccountServiceReference.UploadChunkRequest request) {
            return base.Channel.UploadChunk(request);
        }
        
        public bool UploadChunk(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, byte[] data, int index) {
            RalviRo.AccountServiceReference.UploadChunkRequest inValue = new RalviRo.AccountServiceReference.UploadChunkRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.data = data;
            inValue.index = index;
            RalviRo.AccountServiceReference.UploadChunkResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).UploadChunk(inValue);
            return retVal.UploadChunkResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.EndUploadResourceResponse RalviRo.AccountServiceReference.AccountServiceSoap.EndUploadResource(RalviRo.AccountServiceReference.EndUploadResourceRequest request) {
            return base.Channel.EndUploadResource(request);
        }
        
        public RalviRo.AccountServiceReference.UploadResult EndUploadResource(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string resId, string type, byte[] checksum, bool cancelled, out byte[] state) {
            RalviRo.AccountServiceReference.EndUploadResourceRequest inValue = new RalviRo.AccountServiceReference.EndUploadResourceRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.resId = resId;
            inValue.type = type;
            inValue.checksum = checksum;
            inValue.cancelled = cancelled;
            RalviRo.AccountServiceReference.EndUploadResourceResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).EndUploadResource(inValue);
            state = retVal.state;
            return retVal.EndUploadResourceResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.MoveEntityStateResponse RalviRo.AccountServiceReference.AccountServiceSoap.MoveEntityState(RalviRo.AccountServiceReference.MoveEntityStateRequest request) {
            return base.Channel.MoveEntityState(request);
        }
        
        public bool MoveEntityState(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, int oldIndex, int newIndex, out byte[] state) {
            RalviRo.AccountServiceReference.MoveEntityStateRequest inValue = new RalviRo.AccountServiceReference.MoveEntityStateRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.oldIndex = oldIndex;
            inValue.newIndex = newIndex;
            RalviRo.AccountServiceReference.MoveEntityStateResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).MoveEntityState(inValue);
            state = retVal.state;
            return retVal.MoveEntityStateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.SaveSettingsResponse RalviRo.AccountServiceReference.AccountServiceSoap.SaveSettings(RalviRo.AccountServiceReference.SaveSettingsRequest request) {
            return base.Channel.SaveSettings(request);
        }
        
        public bool SaveSettings(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string guid, byte[] settingsData, out byte[] state) {
            RalviRo.AccountServiceReference.SaveSettingsRequest inValue = new RalviRo.AccountServiceReference.SaveSettingsRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.guid = guid;
            inValue.settingsData = settingsData;
            RalviRo.AccountServiceReference.SaveSettingsResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).SaveSettings(inValue);
            state = retVal.state;
            return retVal.SaveSettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.LoadSettingsResponse RalviRo.AccountServiceReference.AccountServiceSoap.LoadSettings(RalviRo.AccountServiceReference.LoadSettingsRequest request) {
            return base.Channel.LoadSettings(request);
        }
        
        public byte[] LoadSettings(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string guid) {
            RalviRo.AccountServiceReference.LoadSettingsRequest inValue = new RalviRo.AccountServiceReference.LoadSettingsRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.guid = guid;
            RalviRo.AccountServiceReference.LoadSettingsResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).LoadSettings(inValue);
            return retVal.LoadSettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.PurgeResourcesResponse RalviRo.AccountServiceReference.AccountServiceSoap.PurgeResources(RalviRo.AccountServiceReference.PurgeResourcesRequest request) {
            return base.Channel.PurgeResources(request);
        }
        
        public bool PurgeResources(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, out byte[] state) {
            RalviRo.AccountServiceReference.PurgeResourcesRequest inValue = new RalviRo.AccountServiceReference.PurgeResourcesRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            RalviRo.AccountServiceReference.PurgeResourcesResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).PurgeResources(inValue);
            state = retVal.state;
            return retVal.PurgeResourcesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RalviRo.AccountServiceReference.ClearResourcesResponse RalviRo.AccountServiceReference.AccountServiceSoap.ClearResources(RalviRo.AccountServiceReference.ClearResourcesRequest request) {
            return base.Channel.ClearResources(request);
        }
        
        public bool ClearResources(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, out byte[] state) {
            RalviRo.AccountServiceReference.ClearResourcesRequest inValue = new RalviRo.AccountServiceReference.ClearResourcesRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            RalviRo.AccountServiceReference.ClearResourcesResponse retVal = ((RalviRo.AccountServiceReference.AccountServiceSoap)(this)).ClearResources(inValue);
            state = retVal.state;
            return retVal.ClearResourcesResult;
        }
    }
}
