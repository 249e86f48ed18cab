namespace BriveVik.Common.ProductVersionSvc.LtProductVersionService {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="LtProductVersionServiceSoap", Namespace="http://www.brivevik.de/webservices")]
    public partial class LtProductVersionService : SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback GetVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCurrentVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMostCurrentVersionOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
                
        public LtProductVersionService() {
            this.Url = global::BriveVik.Common.ProductVersionSvc.Properties.Settings.Default.UpdateServiceUrl;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event GetVersionCompletedEventHandler GetVersionCompleted;
        
        public event GetCurrentVersionCompletedEventHandler GetCurrentVersionCompleted;
        
        public event GetMostCurrentVersionCompletedEventHandler GetMostCurrentVersionCompleted;
        
        [SoapDocumentMethodAttribute("http://www.brivevik.de/webservices/GetVersion", RequestNamespace="http://www.brivevik.de/webservices", ResponseNamespace="http://www.brivevik.de/webservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int GetVersion() {
            object[] results = this.Invoke("GetVersion", new object[0]);
            return ((int)(results[0]));
        }
        
        public void GetVersionAsync() {
            this.GetVersionAsync(null);
        }
        
        public void GetVersionAsync(object userState) {
            if ((this.GetVersionOperationCompleted == null)) {
                this.GetVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVersionOperationCompleted);
            }
            this.InvokeAsync("GetVersion", new object[0], this.GetVersionOperationCompleted, userState);
        }
        
        private void OnGetVersionOperationCompleted(object arg) {
            if ((this.GetVersionCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.GetVersionCompleted(this, new GetVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [SoapDocumentMethodAttribute("http://www.brivevik.de/webservices/GetCurrentVersion", RequestNamespace="http://www.brivevik.de/webservices", ResponseNamespace="http://www.brivevik.de/webservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public GCVreturn GetCurrentVersion(string programm, float version, string locale) {
            object[] results = this.Invoke("GetCurrentVersion", new object[] {
                        programm,
                        version,
                        locale});
            return ((GCVreturn)(results[0]));
        }
        
        public void GetCurrentVersionAsync(string programm, float version, string locale) {
            this.GetCurrentVersionAsync(programm, version, locale, null);
        }
        
        public void GetCurrentVersionAsync(string programm, float version, string locale, object userState) {
            if ((this.GetCurrentVersionOperationCompleted == null)) {
                this.GetCurrentVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCurrentVersionOperationCompleted);
            }
            this.InvokeAsync("GetCurrentVersion", new object[] {
                        programm,
                        version,
                        locale}, this.GetCurrentVersionOperationCompleted, userState);
        }
        
        private void OnGetCurrentVersionOperationCompleted(object arg) {
            if ((this.GetCurrentVersionCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.GetCurrentVersionCompleted(this, new GetCurrentVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [SoapDocumentMethodAttribute("http://www.brivevik.de/webservices/GetMostCurrentVersion", RequestNamespace="http://www.brivevik.de/webservices", ResponseNamespace="http://www.brivevik.de/webservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public GMCVreturn GetMostCurrentVersion(string programm, string locale) {
            object[] results = this.Invoke("GetMostCurrentVersion", new object[] {
                        programm,
                        locale});
            return ((GMCVreturn)(results[0]));
        }
        
        public void GetMostCurrentVersionAsync(string programm, string locale) {
            this.GetMostCurrentVersionAsync(programm, locale, null);
        }
        
        public void GetMostCurrentVersionAsync(string programm, string locale, object userState) {
            if ((this.GetMostCurrentVersionOperationCompleted == null)) {
                this.GetMostCurrentVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMostCurrentVersionOperationCompleted);
            }
            this.InvokeAsync("GetMostCurrentVersion", new object[] {
                        programm,
                        locale}, this.GetMostCurrentVersionOperationCompleted, userState);
        }
        
        private void OnGetMostCurrentVersionOperationCompleted(object arg) {
            if ((this.GetMostCurrentVersionCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.GetMostCurrentVersionCompleted(this, new GetMostCurrentVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://www.brivevik.de/webservices")]
    public partial class GCVreturn {
        
        private string productField;
        
        private string localeField;
        
        private float versionField;
        
        private string servicePackField;
        
        private bool newVersionAvailableField;
        
        private bool supportedField;
        
        private string downloadUrlField;
        
        private string fileUrlField;
        
        public string product {
            get {
                return this.productField;
            }
            set {
                this.productField = value;
            }
        }
        
        public string locale {
            get {
                return this.localeField;
            }
            set {
                this.localeField = value;
            }
        }
        
        public float version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        public string servicePack {
            get {
                return this.servicePackField;
            }
            set {
                this.servicePackField = value;
            }
        }
        
        public bool newVersionAvailable {
            get {
                return this.newVersionAvailableField;
            }
            set {
                this.newVersionAvailableField = value;
            }
        }
        
        public bool supported {
            get {
                return this.supportedField;
            }
            set {
                this.supportedField = value;
            }
        }
        
        public string downloadUrl {
            get {
                return this.downloadUrlField;
            }
            set {
                this.downloadUrlField = value;
            }
        }
        
        public string fileUrl {
            get {
                return this.fileUrlField;
            }
            set {
                this.fileUrlField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://www.brivevik.de/webservices")]
    public partial class GMCVreturn {
        
        private string productField;
        
        private string localeField;
        
        private float versionField;
        
        private string servicePackField;
        
        public string product {
            get {
                return this.productField;
            }
            set {
                this.productField = value;
            }
        }
        
        public string locale {
            get {
                return this.localeField;
            }
            set {
                this.localeField = value;
            }
        }
        
        public float version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        public string servicePack {
            get {
                return this.servicePackField;
            }
            set {
                this.servicePackField = value;
            }
        }
    }

    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetVersionCompletedEventHandler(object sender, GetVersionCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public partial class GetVersionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetVersionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }
    
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetCurrentVersionCompletedEventHandler(object sender, GetCurrentVersionCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public partial class GetCurrentVersionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetCurrentVersionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public GCVreturn Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((GCVreturn)(this.results[0]));
            }
        }
    }
    
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetMostCurrentVersionCompletedEventHandler(object sender, GetMostCurrentVersionCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public partial class GetMostCurrentVersionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetMostCurrentVersionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public GMCVreturn Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((GMCVreturn)(this.results[0]));
            }
        }
    }
}
