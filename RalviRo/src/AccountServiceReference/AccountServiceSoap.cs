namespace RalviRo.AccountServiceReference {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ralviro.example/", ConfigurationName="AccountServiceReference.AccountServiceSoap")]
    public interface AccountServiceSoap {
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/Ping", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.PingResponse Ping(RalviRo.AccountServiceReference.PingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/ContactAnonymous", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        bool ContactAnonymous(string about, string message);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/ContactAuthenticated", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.ContactAuthenticatedResponse ContactAuthenticated(RalviRo.AccountServiceReference.ContactAuthenticatedRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/Login", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.LoginResponse Login(RalviRo.AccountServiceReference.LoginRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/Logout", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.LogoutResponse Logout(RalviRo.AccountServiceReference.LogoutRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/CreateNewAccount", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.CreateNewAccountResponse CreateNewAccount(RalviRo.AccountServiceReference.CreateNewAccountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/ResetPassword", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        bool ResetPassword(string emailString);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/SendInvitation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.SendInvitationResponse SendInvitation(RalviRo.AccountServiceReference.SendInvitationRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/RegainInvitations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.RegainInvitationsResponse RegainInvitations(RalviRo.AccountServiceReference.RegainInvitationsRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/ChangePasscode", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.ChangePasscodeResponse ChangePasscode(RalviRo.AccountServiceReference.ChangePasscodeRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/LoadProfile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.LoadProfileResponse LoadProfile(RalviRo.AccountServiceReference.LoadProfileRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/SaveProfile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.SaveProfileResponse SaveProfile(RalviRo.AccountServiceReference.SaveProfileRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/EndUploadEntity", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.EndUploadEntityResponse EndUploadEntity(RalviRo.AccountServiceReference.EndUploadEntityRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/BeginDownloadEntity", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.BeginDownloadEntityResponse BeginDownloadEntity(RalviRo.AccountServiceReference.BeginDownloadEntityRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/RemoveEntity", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.RemoveEntityResponse RemoveEntity(RalviRo.AccountServiceReference.RemoveEntityRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/GetState", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.GetStateResponse GetState(RalviRo.AccountServiceReference.GetStateRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/SetToken", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.SetTokenResponse SetToken(RalviRo.AccountServiceReference.SetTokenRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/SetPublished", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.SetPublishedResponse SetPublished(RalviRo.AccountServiceReference.SetPublishedRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/BeginDownloadResource", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.BeginDownloadResourceResponse BeginDownloadResource(RalviRo.AccountServiceReference.BeginDownloadResourceRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/DownloadChunk", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.DownloadChunkResponse DownloadChunk(RalviRo.AccountServiceReference.DownloadChunkRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/EndDownload", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.EndDownloadResponse EndDownload(RalviRo.AccountServiceReference.EndDownloadRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/BeginUpload", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.BeginUploadResponse BeginUpload(RalviRo.AccountServiceReference.BeginUploadRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/UploadChunk", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.UploadChunkResponse UploadChunk(RalviRo.AccountServiceReference.UploadChunkRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/EndUploadResource", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.EndUploadResourceResponse EndUploadResource(RalviRo.AccountServiceReference.EndUploadResourceRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/MoveEntityState", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.MoveEntityStateResponse MoveEntityState(RalviRo.AccountServiceReference.MoveEntityStateRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/SaveSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.SaveSettingsResponse SaveSettings(RalviRo.AccountServiceReference.SaveSettingsRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/LoadSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.LoadSettingsResponse LoadSettings(RalviRo.AccountServiceReference.LoadSettingsRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/PurgeResources", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.PurgeResourcesResponse PurgeResources(RalviRo.AccountServiceReference.PurgeResourcesRequest request);
        
        // CODEGEN: Generating message contract since element name Request from namespace http://ralviro.example/ is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://ralviro.example/ClearResources", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RalviRo.AccountServiceReference.ClearResourcesResponse ClearResources(RalviRo.AccountServiceReference.ClearResourcesRequest request);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ralviro.example/")]
    public enum LoginResult {
        
        /// <remarks/>
        Undefined,
        
        /// <remarks/>
        Successful,
        
        /// <remarks/>
        Failed,
        
        /// <remarks/>
        Disabled,
        
        /// <remarks/>
        AccountClosed,
        
        /// <remarks/>
        Error,
        
        /// <remarks/>
        WrongAppId,
        
        /// <remarks/>
        OldAppVersion,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ralviro.example/")]
    [System.FlagsAttribute()]
    public enum NewAccountReturnCode {
        
        /// <remarks/>
        Undefined = 1,
        
        /// <remarks/>
        AccountCreatedSuccessfuly = 2,
        
        /// <remarks/>
        AccountAllreadyExists = 4,
        
        /// <remarks/>
        NewAccountsRejected = 8,
        
        /// <remarks/>
        PasswordRejected = 16,
        
        /// <remarks/>
        NameRejected = 32,
        
        /// <remarks/>
        EMailRejected = 64,
        
        /// <remarks/>
        InviteCodeRejected = 128,
        
        /// <remarks/>
        UnknownError = 256,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ralviro.example/")]
    [System.FlagsAttribute()]
    public enum UploadResult {
        
        /// <remarks/>
        Undefined = 1,
        
        /// <remarks/>
        Complete = 2,
        
        /// <remarks/>
        Failed = 4,
        
        /// <remarks/>
        OutOfSpace = 8,
        
        /// <remarks/>
        ChecksumError = 16,
        
        /// <remarks/>
        Cancelled = 32,
    }
}
