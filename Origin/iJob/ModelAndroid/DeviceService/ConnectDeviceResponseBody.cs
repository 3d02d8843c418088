namespace Origin.iJob.ModelAndroid.DeviceService {
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://telvelin.co.uk/webservices/")]
    public class ConnectDeviceResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int ConnectDeviceResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string xmlSettings;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string errorMessage;
        
        public ConnectDeviceResponseBody() {
        }
        
        public ConnectDeviceResponseBody(int ConnectDeviceResult, string xmlSettings, string errorMessage) {
            this.ConnectDeviceResult = ConnectDeviceResult;
            this.xmlSettings = xmlSettings;
            this.errorMessage = errorMessage;
        }
    }
}
