namespace Origin.iJob.ModelAndroid.DeviceService {
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://telvelin.co.uk/webservices/")]
    public class GetMideZoSettingsResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int GetMideZoSettingsResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string xmlSettings;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string errorMessage;
        
        public GetMideZoSettingsResponseBody() {
        }
        
        public GetMideZoSettingsResponseBody(int GetMideZoSettingsResult, string xmlSettings, string errorMessage) {
            this.GetMideZoSettingsResult = GetMideZoSettingsResult;
            this.xmlSettings = xmlSettings;
            this.errorMessage = errorMessage;
        }
    }
}
