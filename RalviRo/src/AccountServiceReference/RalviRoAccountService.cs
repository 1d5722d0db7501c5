namespace RalviRo.AccountServiceReference {
    
    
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
