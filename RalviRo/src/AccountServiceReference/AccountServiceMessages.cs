namespace RalviRo.AccountServiceReference {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Ping", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class PingRequest {
        
        public PingRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PingResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class PingResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] PingResult;
        
        public PingResponse() {
        }
        
        public PingResponse(byte[] PingResult) {
            this.PingResult = PingResult;
        }


    }
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ralviro.com/")]
    public partial class AuthenticationHeader : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.Guid accesscodeField;
        
        private System.Xml.XmlAttribute[] anyAttrField;

        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Guid Accesscode {
            get {
                return this.accesscodeField;
            }
            set {
                this.accesscodeField = value;
                this.RaisePropertyChanged("Accesscode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
                this.RaisePropertyChanged("AnyAttr");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.PropertyChangedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.PropertyChangedEvent -= value;
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ContactAuthenticated", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class ContactAuthenticatedRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public AuthenticationHeader AuthenticationHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string about;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public string message;
        
        public ContactAuthenticatedRequest() {
        }
        
        public ContactAuthenticatedRequest(AuthenticationHeader AuthenticationHeader, string about, string message) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.about = about;
            this.message = message;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ContactAuthenticatedResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class ContactAuthenticatedResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool ContactAuthenticatedResult;
        
        public ContactAuthenticatedResponse() {
        }
        
        public ContactAuthenticatedResponse(bool ContactAuthenticatedResult) {
            this.ContactAuthenticatedResult = ContactAuthenticatedResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Login", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class LoginRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public System.Guid appId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public string appVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=2)]
        public string passcode;
        
        public LoginRequest() {
        }
        
        public LoginRequest(System.Guid appId, string appVersion, string passcode) {
            this.appId = appId;
            this.appVersion = appVersion;
            this.passcode = passcode;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoginResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class LoginResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public System.Guid LoginResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] profile;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=3)]
        public RalviRo.AccountServiceReference.LoginResult result;
        
        public LoginResponse() {
        }
        
        public LoginResponse(System.Guid LoginResult, byte[] state, byte[] profile, RalviRo.AccountServiceReference.LoginResult result) {
            this.LoginResult = LoginResult;
            this.state = state;
            this.profile = profile;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Logout", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class LogoutRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public AuthenticationHeader AuthenticationHeader;
        
        public LogoutRequest() {
        }
        
        public LogoutRequest(AuthenticationHeader AuthenticationHeader) {
            this.AuthenticationHeader = AuthenticationHeader;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LogoutResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class LogoutResponse {
        
        public LogoutResponse() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateNewAccount", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class CreateNewAccountRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public string emailOrInvite;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] profileData;
        
        public CreateNewAccountRequest() {
        }
        
        public CreateNewAccountRequest(string username, string emailOrInvite, byte[] profileData) {
            this.username = username;
            this.emailOrInvite = emailOrInvite;
            this.profileData = profileData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateNewAccountResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class CreateNewAccountResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public RalviRo.AccountServiceReference.NewAccountReturnCode CreateNewAccountResult;
        
        public CreateNewAccountResponse() {
        }
        
        public CreateNewAccountResponse(RalviRo.AccountServiceReference.NewAccountReturnCode CreateNewAccountResult) {
            this.CreateNewAccountResult = CreateNewAccountResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SendInvitation", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class SendInvitationRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public AuthenticationHeader AuthenticationHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string toEmail;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public string message;
        
        public SendInvitationRequest() {
        }
        
        public SendInvitationRequest(AuthenticationHeader AuthenticationHeader, string toEmail, string message) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.toEmail = toEmail;
            this.message = message;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SendInvitationResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class SendInvitationResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool SendInvitationResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;
        
        public SendInvitationResponse() {
        }
        
        public SendInvitationResponse(bool SendInvitationResult, byte[] state) {
            this.SendInvitationResult = SendInvitationResult;
            this.state = state;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RegainInvitations", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class RegainInvitationsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public AuthenticationHeader AuthenticationHeader;
        
        public RegainInvitationsRequest() {
        }
        
        public RegainInvitationsRequest(AuthenticationHeader AuthenticationHeader) {
            this.AuthenticationHeader = AuthenticationHeader;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RegainInvitationsResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class RegainInvitationsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public int RegainInvitationsResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;
        
        public RegainInvitationsResponse() {
        }
        
        public RegainInvitationsResponse(int RegainInvitationsResult, byte[] state) {
            this.RegainInvitationsResult = RegainInvitationsResult;
            this.state = state;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ChangePasscode", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class ChangePasscodeRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public AuthenticationHeader AuthenticationHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string oldPasscode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public string newPasscode;
        
        public ChangePasscodeRequest() {
        }
        
        public ChangePasscodeRequest(AuthenticationHeader AuthenticationHeader, string oldPasscode, string newPasscode) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.oldPasscode = oldPasscode;
            this.newPasscode = newPasscode;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ChangePasscodeResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class ChangePasscodeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool ChangePasscodeResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;
        
        public ChangePasscodeResponse() {
        }
        
        public ChangePasscodeResponse(bool ChangePasscodeResult, byte[] state) {
            this.ChangePasscodeResult = ChangePasscodeResult;
            this.state = state;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadProfile", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class LoadProfileRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public AuthenticationHeader AuthenticationHeader;
        
        public LoadProfileRequest() {
        }
        
        public LoadProfileRequest(AuthenticationHeader AuthenticationHeader) {
            this.AuthenticationHeader = AuthenticationHeader;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadProfileResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class LoadProfileResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] LoadProfileResult;
        
        public LoadProfileResponse() {
        }
        
        public LoadProfileResponse(byte[] LoadProfileResult) {
            this.LoadProfileResult = LoadProfileResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveProfile", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class SaveProfileRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] data;
        
        public SaveProfileRequest() {
        }
        
        public SaveProfileRequest(AuthenticationHeader AuthenticationHeader, byte[] data) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.data = data;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveProfileResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class SaveProfileResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool SaveProfileResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] profile;
        
        public SaveProfileResponse() {
        }
        
        public SaveProfileResponse(bool SaveProfileResult, byte[] state, byte[] profile) {
            this.SaveProfileResult = SaveProfileResult;
            this.state = state;
            this.profile = profile;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EndUploadEntity", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class EndUploadEntityRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public AuthenticationHeader AuthenticationHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string stateId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] checksum;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=2)]
        public bool cancelled;
        
        public EndUploadEntityRequest() {
        }
        
        public EndUploadEntityRequest(AuthenticationHeader AuthenticationHeader, string stateId, byte[] checksum, bool cancelled) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.stateId = stateId;
            this.checksum = checksum;
            this.cancelled = cancelled;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EndUploadEntityResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class EndUploadEntityResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public RalviRo.AccountServiceReference.UploadResult EndUploadEntityResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;
        
        public EndUploadEntityResponse() {
        }
        
        public EndUploadEntityResponse(RalviRo.AccountServiceReference.UploadResult EndUploadEntityResult, byte[] state) {
            this.EndUploadEntityResult = EndUploadEntityResult;
            this.state = state;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginDownloadEntity", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class BeginDownloadEntityRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string id;
        
        public BeginDownloadEntityRequest() {
        }
        
        public BeginDownloadEntityRequest(AuthenticationHeader AuthenticationHeader, string id) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.id = id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginDownloadEntityResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class BeginDownloadEntityResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool BeginDownloadEntityResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public int size;
        
        public BeginDownloadEntityResponse() {
        }
        
        public BeginDownloadEntityResponse(bool BeginDownloadEntityResult, int size) {
            this.BeginDownloadEntityResult = BeginDownloadEntityResult;
            this.size = size;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveEntity", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class RemoveEntityRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string id;
        
        public RemoveEntityRequest() {
        }
        
        public RemoveEntityRequest(AuthenticationHeader AuthenticationHeader, string id) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.id = id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveEntityResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class RemoveEntityResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool RemoveEntityResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;
        
        public RemoveEntityResponse() {
        }
        
        public RemoveEntityResponse(bool RemoveEntityResult, byte[] state) {
            this.RemoveEntityResult = RemoveEntityResult;
            this.state = state;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetState", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class GetStateRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public AuthenticationHeader AuthenticationHeader;
        
        public GetStateRequest() {
        }
        
        public GetStateRequest(AuthenticationHeader AuthenticationHeader) {
            this.AuthenticationHeader = AuthenticationHeader;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStateResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class GetStateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetStateResult;
        
        public GetStateResponse() {
        }
        
        public GetStateResponse(byte[] GetStateResult) {
            this.GetStateResult = GetStateResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetToken", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class SetTokenRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public AuthenticationHeader AuthenticationHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public string token;
        
        public SetTokenRequest() {
        }
        
        public SetTokenRequest(AuthenticationHeader AuthenticationHeader, string id, string token) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.id = id;
            this.token = token;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetTokenResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public partial class SetTokenResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool SetTokenResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;
        
        public SetTokenResponse() {
        }
        
        public SetTokenResponse(bool SetTokenResult, byte[] state) {
            this.SetTokenResult = SetTokenResult;
            this.state = state;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetPublished", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class SetPublishedRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public bool published;

        public SetPublishedRequest() {
        }

        public SetPublishedRequest(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string id, bool published) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.id = id;
            this.published = published;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetPublishedResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class SetPublishedResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool SetPublishedResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;

        public SetPublishedResponse() {
        }

        public SetPublishedResponse(bool SetPublishedResult, byte[] state) {
            this.SetPublishedResult = SetPublishedResult;
            this.state = state;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginDownloadResource", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class BeginDownloadResourceRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string resId;

        public BeginDownloadResourceRequest() {
        }

        public BeginDownloadResourceRequest(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string resId) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.resId = resId;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginDownloadResourceResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class BeginDownloadResourceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool BeginDownloadResourceResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public int size;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=2)]
        public string contentType;

        public BeginDownloadResourceResponse() {
        }

        public BeginDownloadResourceResponse(bool BeginDownloadResourceResult, int size, string contentType) {
            this.BeginDownloadResourceResult = BeginDownloadResourceResult;
            this.size = size;
            this.contentType = contentType;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadChunk", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class DownloadChunkRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public int index;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public int size;

        public DownloadChunkRequest() {
        }

        public DownloadChunkRequest(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, int index, int size) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.index = index;
            this.size = size;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadChunkResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class DownloadChunkResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] DownloadChunkResult;

        public DownloadChunkResponse() {
        }

        public DownloadChunkResponse(byte[] DownloadChunkResult) {
            this.DownloadChunkResult = DownloadChunkResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EndDownload", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class EndDownloadRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool cancelled;

        public EndDownloadRequest() {
        }

        public EndDownloadRequest(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, bool cancelled) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.cancelled = cancelled;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EndDownloadResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class EndDownloadResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] EndDownloadResult;

        public EndDownloadResponse() {
        }

        public EndDownloadResponse(byte[] EndDownloadResult) {
            this.EndDownloadResult = EndDownloadResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginUpload", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class BeginUploadRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public int size;

        public BeginUploadRequest() {
        }

        public BeginUploadRequest(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, int size) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.size = size;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginUploadResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class BeginUploadResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool BeginUploadResult;

        public BeginUploadResponse() {
        }

        public BeginUploadResponse(bool BeginUploadResult) {
            this.BeginUploadResult = BeginUploadResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadChunk", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class UploadChunkRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] data;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public int index;

        public UploadChunkRequest() {
        }

        public UploadChunkRequest(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, byte[] data, int index) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.data = data;
            this.index = index;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadChunkResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class UploadChunkResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool UploadChunkResult;

        public UploadChunkResponse() {
        }

        public UploadChunkResponse(bool UploadChunkResult) {
            this.UploadChunkResult = UploadChunkResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EndUploadResource", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class EndUploadResourceRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string resId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public string type;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] checksum;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=3)]
        public bool cancelled;

        public EndUploadResourceRequest() {
        }

        public EndUploadResourceRequest(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string resId, string type, byte[] checksum, bool cancelled) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.resId = resId;
            this.type = type;
            this.checksum = checksum;
            this.cancelled = cancelled;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EndUploadResourceResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class EndUploadResourceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public RalviRo.AccountServiceReference.UploadResult EndUploadResourceResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;

        public EndUploadResourceResponse() {
        }

        public EndUploadResourceResponse(RalviRo.AccountServiceReference.UploadResult EndUploadResourceResult, byte[] state) {
            this.EndUploadResourceResult = EndUploadResourceResult;
            this.state = state;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MoveEntityState", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class MoveEntityStateRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public int oldIndex;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        public int newIndex;

        public MoveEntityStateRequest() {
        }

        public MoveEntityStateRequest(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, int oldIndex, int newIndex) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.oldIndex = oldIndex;
            this.newIndex = newIndex;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="MoveEntityStateResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class MoveEntityStateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool MoveEntityStateResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;

        public MoveEntityStateResponse() {
        }

        public MoveEntityStateResponse(bool MoveEntityStateResult, byte[] state) {
            this.MoveEntityStateResult = MoveEntityStateResult;
            this.state = state;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveSettings", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class SaveSettingsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] settingsData;

        public SaveSettingsRequest() {
        }

        public SaveSettingsRequest(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string guid, byte[] settingsData) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.guid = guid;
            this.settingsData = settingsData;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveSettingsResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class SaveSettingsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool SaveSettingsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;

        public SaveSettingsResponse() {
        }

        public SaveSettingsResponse(bool SaveSettingsResult, byte[] state) {
            this.SaveSettingsResult = SaveSettingsResult;
            this.state = state;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadSettings", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class LoadSettingsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public string guid;

        public LoadSettingsRequest() {
        }

        public LoadSettingsRequest(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader, string guid) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.guid = guid;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadSettingsResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class LoadSettingsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] LoadSettingsResult;

        public LoadSettingsResponse() {
        }

        public LoadSettingsResponse(byte[] LoadSettingsResult) {
            this.LoadSettingsResult = LoadSettingsResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PurgeResources", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class PurgeResourcesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader;

        public PurgeResourcesRequest() {
        }

        public PurgeResourcesRequest(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader) {
            this.AuthenticationHeader = AuthenticationHeader;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PurgeResourcesResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class PurgeResourcesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool PurgeResourcesResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;

        public PurgeResourcesResponse() {
        }

        public PurgeResourcesResponse(bool PurgeResourcesResult, byte[] state) {
            this.PurgeResourcesResult = PurgeResourcesResult;
            this.state = state;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ClearResources", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class ClearResourcesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ralviro.com/")]
        public RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader;

        public ClearResourcesRequest() {
        }

        public ClearResourcesRequest(RalviRo.AccountServiceReference.AuthenticationHeader AuthenticationHeader) {
            this.AuthenticationHeader = AuthenticationHeader;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ClearResourcesResponse", WrapperNamespace="http://ralviro.com/", IsWrapped=true)]
    public class ClearResourcesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=0)]
        public bool ClearResourcesResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ralviro.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] state;

        public ClearResourcesResponse() {
        }

        public ClearResourcesResponse(bool ClearResourcesResult, byte[] state) {
            this.ClearResourcesResult = ClearResourcesResult;
            this.state = state;
        }
    }
}
