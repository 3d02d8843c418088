namespace Origin.iJob.ModelAndroid.DeviceService {
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://telvelin.co.uk/webservices/")]
    public class ConnectDeviceRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string portalCompany;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string portalUsername;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string portalPassword;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string xmlSettings;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string errorMessage;
        
        public ConnectDeviceRequestBody() {
        }
        
        public ConnectDeviceRequestBody(string portalCompany, string portalUsername, string portalPassword, string xmlSettings, string errorMessage) {
            this.portalCompany = portalCompany;
            this.portalUsername = portalUsername;
            this.portalPassword = portalPassword;
            this.xmlSettings = xmlSettings;
            this.errorMessage = errorMessage;
        }
    }
}
