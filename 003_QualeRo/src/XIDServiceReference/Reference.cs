namespace QualeRo.XIDServiceReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="XIDQualeRoInfo", Namespace="http://xid.ixritra.com/2010/12/services/client")]
    public class XIDQualeRoInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DownloadChunksField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long DownloadSizeField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid GUIDField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Version VersionField;
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DownloadChunks {
            get {
                return this.DownloadChunksField;
            }
            set {
                if ((this.DownloadChunksField.Equals(value) != true)) {
                    this.DownloadChunksField = value;
                    this.RaisePropertyChanged("DownloadChunks");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long DownloadSize {
            get {
                return this.DownloadSizeField;
            }
            set {
                if ((this.DownloadSizeField.Equals(value) != true)) {
                    this.DownloadSizeField = value;
                    this.RaisePropertyChanged("DownloadSize");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid GUID {
            get {
                return this.GUIDField;
            }
            set {
                if ((this.GUIDField.Equals(value) != true)) {
                    this.GUIDField = value;
                    this.RaisePropertyChanged("GUID");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Version Version {
            get {
                return this.VersionField;
            }
            set {
                if ((object.ReferenceEquals(this.VersionField, value) != true)) {
                    this.VersionField = value;
                    this.RaisePropertyChanged("Version");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace QualeRo.XIDServiceReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class XIDClientServiceClient : System.ServiceModel.ClientBase<QualeRo.XIDServiceReference.IXIDClientService>, QualeRo.XIDServiceReference.IXIDClientService {
        
        public XIDClientServiceClient() {
        }
        
        public XIDClientServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public XIDClientServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public XIDClientServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public XIDClientServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool IsAvailable() {
            return base.Channel.IsAvailable();
        }
        
        public bool IsSessionValid(System.Guid sessionGuid) {
            return base.Channel.IsSessionValid(sessionGuid);
        }
        
        public System.Guid SignIn(string xidIdentifier, string password, System.Guid systemID) {
            return base.Channel.SignIn(xidIdentifier, password, systemID);
        }
        
        public void SignOut(System.Guid sessionGuid) {
            base.Channel.SignOut(sessionGuid);
        }
        
        public bool IsSignedIn(System.Guid sessionGuid) {
            return base.Channel.IsSignedIn(sessionGuid);
        }
        
        public string GetIdentifier(System.Guid sessionGuid) {
            return base.Channel.GetIdentifier(sessionGuid);
        }
        
        public string GetEmail(System.Guid sessionGuid) {
            return base.Channel.GetEmail(sessionGuid);
        }
        
        public QualeRo.XIDServiceReference.XIDQuoteList GetQuote(System.Guid sessionGuid, string serviceName, QualeRo.XIDServiceReference.XIDReadOnlyParameterValues parameters) {
            return base.Channel.GetQuote(sessionGuid, serviceName, parameters);
        }
        
        public QualeRo.XIDServiceReference.XIDTicket AcceptQuote(System.Guid sessionGuid, QualeRo.XIDServiceReference.XIDQuote quote) {
            return base.Channel.AcceptQuote(sessionGuid, quote);
        }
        
        public QualeRo.XIDServiceReference.XIDReadOnlyTicketInfo GetTicketValues(System.Guid sessionGuid, QualeRo.XIDServiceReference.XIDTicket ticket) {
            return base.Channel.GetTicketValues(sessionGuid, ticket);
        }
        
        public int GetAvailableTokens(System.Guid sessionGuid) {
            return base.Channel.GetAvailableTokens(sessionGuid);
        }
        
        public void AddLogEntry(System.Guid sessionGuid, string xidIdentifier, string tagName, QualeRo.XIDServiceReference.XIDLogValues values) {
            base.Channel.AddLogEntry(sessionGuid, xidIdentifier, tagName, values);
        }
        
        public QualeRo.XIDServiceReference.XIDQualeRoInfo GetLatestQualeRoUpdateOrDefault(System.Guid sessionGuid, System.Version currentVersion) {
            return base.Channel.GetLatestQualeRoUpdateOrDefault(sessionGuid, currentVersion);
        }
        
        public byte[] GetQualeRoDownloadChunk(System.Guid sessionGuid, System.Guid infoGuid, int chunk) {
            return base.Channel.GetQualeRoDownloadChunk(sessionGuid, infoGuid, chunk);
        }
    }
}
