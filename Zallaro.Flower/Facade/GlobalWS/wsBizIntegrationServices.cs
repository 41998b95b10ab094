namespace Zallaro.Flower.Facade.GlobalWS {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Xml.Schema;
    using System.ComponentModel;
    using System.Web.Services;
    using System.CodeDom.Compiler;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GlobalWSSoap", Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GlobalDataEntity))]
    public class GlobalWS : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback UpdateGlobalWorkOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDataBySiteOperationCompleted;
        
        private System.Threading.SendOrPostCallback WriteBackSyncDateOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPreviewWindowHTMLOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        /// <remarks/>
        public GlobalWS() {
            this.Url = global::Zallaro.Flower.Facade.Properties.Settings.Default.Zallaro_Flower_Facade_GlobalWS_GlobalWS;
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

        /// <remarks/>
        public event UpdateGlobalWorkCompletedEventHandler UpdateGlobalWorkCompleted;
        
        /// <remarks/>
        public event GetDataBySiteCompletedEventHandler GetDataBySiteCompleted;
        
        /// <remarks/>
        public event WriteBackSyncDateCompletedEventHandler WriteBackSyncDateCompleted;
        
        /// <remarks/>
        public event GetPreviewWindowHTMLCompletedEventHandler GetPreviewWindowHTMLCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UpdateGlobalWork", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateGlobalWork(string formApproveID, string siteCode) {
            object[] results = this.Invoke("UpdateGlobalWork", new object[] {
                        formApproveID,
                        siteCode});
            return ((bool)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginUpdateGlobalWork(string formApproveID, string siteCode, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateGlobalWork", new object[] {
                        formApproveID,
                        siteCode}, callback, asyncState);
        }

        /// <remarks/>
        public bool EndUpdateGlobalWork(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        /// <remarks/>
        public void UpdateGlobalWorkAsync(string formApproveID, string siteCode) {
            this.UpdateGlobalWorkAsync(formApproveID, siteCode, null);
        }

        /// <remarks/>
        public void UpdateGlobalWorkAsync(string formApproveID, string siteCode, object userState) {
            if ((this.UpdateGlobalWorkOperationCompleted == null)) {
                this.UpdateGlobalWorkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateGlobalWorkOperationCompleted);
            }
            this.InvokeAsync("UpdateGlobalWork", new object[] {
                        formApproveID,
                        siteCode}, this.UpdateGlobalWorkOperationCompleted, userState);
        }
        
        private void OnUpdateGlobalWorkOperationCompleted(object arg) {
            if ((this.UpdateGlobalWorkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateGlobalWorkCompleted(this, new UpdateGlobalWorkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetDataBySite", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GlobalDataList GetDataBySite(string siteCode) {
            object[] results = this.Invoke("GetDataBySite", new object[] {
                        siteCode});
            return ((GlobalDataList)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetDataBySite(string siteCode, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetDataBySite", new object[] {
                        siteCode}, callback, asyncState);
        }
        
        /// <remarks/>
        public GlobalDataList EndGetDataBySite(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GlobalDataList)(results[0]));
        }
        
        /// <remarks/>
        public void GetDataBySiteAsync(string siteCode) {
            this.GetDataBySiteAsync(siteCode, null);
        }
        
        /// <remarks/>
        public void GetDataBySiteAsync(string siteCode, object userState) {
            if ((this.GetDataBySiteOperationCompleted == null)) {
                this.GetDataBySiteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDataBySiteOperationCompleted);
            }
            this.InvokeAsync("GetDataBySite", new object[] {
                        siteCode}, this.GetDataBySiteOperationCompleted, userState);
        }
        
        private void OnGetDataBySiteOperationCompleted(object arg) {
            if ((this.GetDataBySiteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetDataBySiteCompleted(this, new GetDataBySiteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WriteBackSyncDate", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool WriteBackSyncDate(string siteCode) {
            object[] results = this.Invoke("WriteBackSyncDate", new object[] {
                        siteCode});
            return ((bool)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginWriteBackSyncDate(string siteCode, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("WriteBackSyncDate", new object[] {
                        siteCode}, callback, asyncState);
        }

        /// <remarks/>
        public bool EndWriteBackSyncDate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        /// <remarks/>
        public void WriteBackSyncDateAsync(string siteCode) {
            this.WriteBackSyncDateAsync(siteCode, null);
        }

        /// <remarks/>
        public void WriteBackSyncDateAsync(string siteCode, object userState) {
            if ((this.WriteBackSyncDateOperationCompleted == null)) {
                this.WriteBackSyncDateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWriteBackSyncDateOperationCompleted);
            }
            this.InvokeAsync("WriteBackSyncDate", new object[] {
                        siteCode}, this.WriteBackSyncDateOperationCompleted, userState);
        }
        
        private void OnWriteBackSyncDateOperationCompleted(object arg) {
            if ((this.WriteBackSyncDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WriteBackSyncDateCompleted(this, new WriteBackSyncDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetPreviewWindowHTML", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetPreviewWindowHTML(string formKind, int formNo, string formApproveID, string logonRegion, int sortType, int renderType) {
            object[] results = this.Invoke("GetPreviewWindowHTML", new object[] {
                        formKind,
                        formNo,
                        formApproveID,
                        logonRegion,
                        sortType,
                        renderType});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetPreviewWindowHTML(string formKind, int formNo, string formApproveID, string logonRegion, int sortType, int renderType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPreviewWindowHTML", new object[] {
                        formKind,
                        formNo,
                        formApproveID,
                        logonRegion,
                        sortType,
                        renderType}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetPreviewWindowHTML(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetPreviewWindowHTMLAsync(string formKind, int formNo, string formApproveID, string logonRegion, int sortType, int renderType) {
            this.GetPreviewWindowHTMLAsync(formKind, formNo, formApproveID, logonRegion, sortType, renderType, null);
        }
        
        /// <remarks/>
        public void GetPreviewWindowHTMLAsync(string formKind, int formNo, string formApproveID, string logonRegion, int sortType, int renderType, object userState) {
            if ((this.GetPreviewWindowHTMLOperationCompleted == null)) {
                this.GetPreviewWindowHTMLOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPreviewWindowHTMLOperationCompleted);
            }
            this.InvokeAsync("GetPreviewWindowHTML", new object[] {
                        formKind,
                        formNo,
                        formApproveID,
                        logonRegion,
                        sortType,
                        renderType}, this.GetPreviewWindowHTMLOperationCompleted, userState);
        }
        
        private void OnGetPreviewWindowHTMLOperationCompleted(object arg) {
            if ((this.GetPreviewWindowHTMLCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPreviewWindowHTMLCompleted(this, new GetPreviewWindowHTMLCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class GlobalDataList {
        
        private GlobalSynedFormHeader[] headerDataListField;
        
        private GlobalSynedFormApprove[] approveDataListField;
        
        private GlobalSynedFormList[] formInfoDataListField;
        
        private GlobalSynedAgent[] agentDataListField;

        /// <remarks/>
        public GlobalSynedFormHeader[] HeaderDataList {
            get {
                return this.headerDataListField;
            }
            set {
                this.headerDataListField = value;
            }
        }
        
        /// <remarks/>
        public GlobalSynedFormApprove[] ApproveDataList {
            get {
                return this.approveDataListField;
            }
            set {
                this.approveDataListField = value;
            }
        }
        
        /// <remarks/>
        public GlobalSynedFormList[] FormInfoDataList {
            get {
                return this.formInfoDataListField;
            }
            set {
                this.formInfoDataListField = value;
            }
        }
        
        /// <remarks/>
        public GlobalSynedAgent[] AgentDataList {
            get {
                return this.agentDataListField;
            }
            set {
                this.agentDataListField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GlobalSynedFormHeader))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GlobalSynedFormApprove))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GlobalSynedFormList))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GlobalSynedAgent))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class GlobalDataEntity {
        
        private string systemField;
        
        private string dataActionField;

        /// <remarks/>
        public string System {
            get {
                return this.systemField;
            }
            set {
                this.systemField = value;
            }
        }
        
        /// <remarks/>
        public string DataAction {
            get {
                return this.dataActionField;
            }
            set {
                this.dataActionField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class GlobalSynedFormHeader : GlobalDataEntity {
        
        private string formHeaderIDField;
        
        private string formKindField;
        
        private string formNoField;
        
        private string applyerField;
        
        private string fillerField;
        
        private string formStatusField;
        
        private string beginDateField;
        
        private string endDateField;
        
        private string priorityField;
        
        private string previousApproverField;

        /// <remarks/>
        public string FormHeaderID {
            get {
                return this.formHeaderIDField;
            }
            set {
                this.formHeaderIDField = value;
            }
        }
        
        /// <remarks/>
        public string FormKind {
            get {
                return this.formKindField;
            }
            set {
                this.formKindField = value;
            }
        }
        
        /// <remarks/>
        public string FormNo {
            get {
                return this.formNoField;
            }
            set {
                this.formNoField = value;
            }
        }
        
        /// <remarks/>
        public string Applyer {
            get {
                return this.applyerField;
            }
            set {
                this.applyerField = value;
            }
        }
        
        /// <remarks/>
        public string Filler {
            get {
                return this.fillerField;
            }
            set {
                this.fillerField = value;
            }
        }
        
        /// <remarks/>
        public string FormStatus {
            get {
                return this.formStatusField;
            }
            set {
                this.formStatusField = value;
            }
        }
        
        /// <remarks/>
        public string BeginDate {
            get {
                return this.beginDateField;
            }
            set {
                this.beginDateField = value;
            }
        }
        
        /// <remarks/>
        public string EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }
        
        /// <remarks/>
        public string Priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        /// <remarks/>
        public string PreviousApprover {
            get {
                return this.previousApproverField;
            }
            set {
                this.previousApproverField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class GlobalSynedFormApprove : GlobalDataEntity {
        
        private string formApproveIDField;
        
        private string formKindField;
        
        private string formNoField;
        
        private string appEmpIDField;
        
        private string appActorField;
        
        private string phase_IDField;
        
        private string appTypeField;
        
        private string appStatusField;
        
        private string beginDateField;
        
        private string endDateField;

        /// <remarks/>
        public string FormApproveID {
            get {
                return this.formApproveIDField;
            }
            set {
                this.formApproveIDField = value;
            }
        }
        
        /// <remarks/>
        public string FormKind {
            get {
                return this.formKindField;
            }
            set {
                this.formKindField = value;
            }
        }
        
        /// <remarks/>
        public string FormNo {
            get {
                return this.formNoField;
            }
            set {
                this.formNoField = value;
            }
        }
        
        /// <remarks/>
        public string AppEmpID {
            get {
                return this.appEmpIDField;
            }
            set {
                this.appEmpIDField = value;
            }
        }
        
        /// <remarks/>
        public string AppActor {
            get {
                return this.appActorField;
            }
            set {
                this.appActorField = value;
            }
        }
        
        /// <remarks/>
        public string Phase_ID {
            get {
                return this.phase_IDField;
            }
            set {
                this.phase_IDField = value;
            }
        }
        
        /// <remarks/>
        public string AppType {
            get {
                return this.appTypeField;
            }
            set {
                this.appTypeField = value;
            }
        }
        
        /// <remarks/>
        public string AppStatus {
            get {
                return this.appStatusField;
            }
            set {
                this.appStatusField = value;
            }
        }
        
        /// <remarks/>
        public string BeginDate {
            get {
                return this.beginDateField;
            }
            set {
                this.beginDateField = value;
            }
        }
        
        /// <remarks/>
        public string EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class GlobalSynedFormList : GlobalDataEntity {
        
        private string formKindField;
        
        private string formNameField;
        
        private string formTypeField;
        
        private string isActiveField;
        
        private string agentTypeField;
        
        private string isBatchProcessField;

        /// <remarks/>
        public string FormKind {
            get {
                return this.formKindField;
            }
            set {
                this.formKindField = value;
            }
        }
        
        /// <remarks/>
        public string FormName {
            get {
                return this.formNameField;
            }
            set {
                this.formNameField = value;
            }
        }
        
        /// <remarks/>
        public string FormType {
            get {
                return this.formTypeField;
            }
            set {
                this.formTypeField = value;
            }
        }
        
        /// <remarks/>
        public string IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        /// <remarks/>
        public string AgentType {
            get {
                return this.agentTypeField;
            }
            set {
                this.agentTypeField = value;
            }
        }
        
        /// <remarks/>
        public string IsBatchProcess {
            get {
                return this.isBatchProcessField;
            }
            set {
                this.isBatchProcessField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class GlobalSynedAgent : GlobalDataEntity {
        
        private string agentIDField;
        
        private string siteCodeField;
        
        private string empIDField;
        
        private string formKindField;
        
        private string subStituteField;
        
        private string beginDateField;
        
        private string endDateField;

        /// <remarks/>
        public string AgentID {
            get {
                return this.agentIDField;
            }
            set {
                this.agentIDField = value;
            }
        }
        
        /// <remarks/>
        public string SiteCode {
            get {
                return this.siteCodeField;
            }
            set {
                this.siteCodeField = value;
            }
        }
        
        /// <remarks/>
        public string EmpID {
            get {
                return this.empIDField;
            }
            set {
                this.empIDField = value;
            }
        }
        
        /// <remarks/>
        public string FormKind {
            get {
                return this.formKindField;
            }
            set {
                this.formKindField = value;
            }
        }
        
        /// <remarks/>
        public string SubStitute {
            get {
                return this.subStituteField;
            }
            set {
                this.subStituteField = value;
            }
        }
        
        /// <remarks/>
        public string BeginDate {
            get {
                return this.beginDateField;
            }
            set {
                this.beginDateField = value;
            }
        }
        
        /// <remarks/>
        public string EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }
    }
}
