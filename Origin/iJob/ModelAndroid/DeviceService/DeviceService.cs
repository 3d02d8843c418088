namespace Origin.iJob.ModelAndroid.DeviceService
{
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class UploadFileRequest
    {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Name="UploadFile", Namespace="http://services.example/webservices/", Order=0)]
        public Origin.iJob.ModelAndroid.DeviceService.UploadFileRequestBody Body;
        
        public UploadFileRequest()
        {
        }
        
        public UploadFileRequest(Origin.iJob.ModelAndroid.DeviceService.UploadFileRequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class UploadFileResponse
    {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Name="UploadFileResponse", Namespace="http://services.example/webservices/", Order=0)]
        public Origin.iJob.ModelAndroid.DeviceService.UploadFileResponseBody Body;
        
        public UploadFileResponse()
        {
        }
        
        public UploadFileResponse(Origin.iJob.ModelAndroid.DeviceService.UploadFileResponseBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ConnectDeviceRequest
    {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Name="ConnectDevice", Namespace="http://services.example/webservices/", Order=0)]
        public Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceRequestBody Body;
        
        public ConnectDeviceRequest()
        {
        }
        
        public ConnectDeviceRequest(Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceRequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ConnectDeviceResponse
    {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Name="ConnectDeviceResponse", Namespace="http://services.example/webservices/", Order=0)]
        public Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceResponseBody Body;
        
        public ConnectDeviceResponse()
        {
        }
        
        public ConnectDeviceResponse(Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceResponseBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetMideZoSettingsRequest
    {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Name="GetMideZoSettings", Namespace="http://services.example/webservices/", Order=0)]
        public Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsRequestBody Body;
        
        public GetMideZoSettingsRequest()
        {
        }
        
        public GetMideZoSettingsRequest(Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsRequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetMideZoSettingsResponse
    {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Name="GetMideZoSettingsResponse", Namespace="http://services.example/webservices/", Order=0)]
        public Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsResponseBody Body;
        
        public GetMideZoSettingsResponse()
        {
        }
        
        public GetMideZoSettingsResponse(Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsResponseBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    public class DeviceServiceSoapClient : System.ServiceModel.ClientBase<Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap>, Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap
    {
        
        public DeviceServiceSoapClient(DeviceServiceSoapClient.EndpointConfiguration endpointConfiguration) : 
                base(DeviceServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), DeviceServiceSoapClient.GetEndpointAddress(endpointConfiguration))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public DeviceServiceSoapClient(DeviceServiceSoapClient.EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(DeviceServiceSoapClient.GetBindingForEndpoint(endpointConfiguration, remoteAddress), new System.ServiceModel.EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public DeviceServiceSoapClient(DeviceServiceSoapClient.EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(DeviceServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public DeviceServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Origin.iJob.ModelAndroid.DeviceService.UploadFileResponse Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap.UploadFile(Origin.iJob.ModelAndroid.DeviceService.UploadFileRequest request)
        {
            return base.Channel.UploadFile(request);
        }
        
        public string UploadFile(string description, string extension, byte[] data, string uploadKey)
        {
            Origin.iJob.ModelAndroid.DeviceService.UploadFileRequest inValue = new Origin.iJob.ModelAndroid.DeviceService.UploadFileRequest();
            inValue.Body = new Origin.iJob.ModelAndroid.DeviceService.UploadFileRequestBody();
            inValue.Body.description = description;
            inValue.Body.extension = extension;
            inValue.Body.data = data;
            inValue.Body.uploadKey = uploadKey;
            Origin.iJob.ModelAndroid.DeviceService.UploadFileResponse retVal = ((Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap)(this)).UploadFile(inValue);
            return retVal.Body.UploadFileResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Origin.iJob.ModelAndroid.DeviceService.UploadFileResponse> Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap.UploadFileAsync(Origin.iJob.ModelAndroid.DeviceService.UploadFileRequest request)
        {
            return base.Channel.UploadFileAsync(request);
        }
        
        public System.Threading.Tasks.Task<Origin.iJob.ModelAndroid.DeviceService.UploadFileResponse> UploadFileAsync(string description, string extension, byte[] data, string uploadKey)
        {
            Origin.iJob.ModelAndroid.DeviceService.UploadFileRequest inValue = new Origin.iJob.ModelAndroid.DeviceService.UploadFileRequest();
            inValue.Body = new Origin.iJob.ModelAndroid.DeviceService.UploadFileRequestBody();
            inValue.Body.description = description;
            inValue.Body.extension = extension;
            inValue.Body.data = data;
            inValue.Body.uploadKey = uploadKey;
            return ((Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap)(this)).UploadFileAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceResponse Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap.ConnectDevice(Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceRequest request)
        {
            return base.Channel.ConnectDevice(request);
        }
        
        public int ConnectDevice(string portalCompany, string portalUsername, string portalPassword, ref string xmlSettings, ref string errorMessage)
        {
            Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceRequest inValue = new Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceRequest();
            inValue.Body = new Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceRequestBody();
            inValue.Body.portalCompany = portalCompany;
            inValue.Body.portalUsername = portalUsername;
            inValue.Body.portalPassword = portalPassword;
            inValue.Body.xmlSettings = xmlSettings;
            inValue.Body.errorMessage = errorMessage;
            Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceResponse retVal = ((Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap)(this)).ConnectDevice(inValue);
            xmlSettings = retVal.Body.xmlSettings;
            errorMessage = retVal.Body.errorMessage;
            return retVal.Body.ConnectDeviceResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceResponse> Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap.ConnectDeviceAsync(Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceRequest request)
        {
            return base.Channel.ConnectDeviceAsync(request);
        }
        
        public System.Threading.Tasks.Task<Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceResponse> ConnectDeviceAsync(string portalCompany, string portalUsername, string portalPassword, string xmlSettings, string errorMessage)
        {
            Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceRequest inValue = new Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceRequest();
            inValue.Body = new Origin.iJob.ModelAndroid.DeviceService.ConnectDeviceRequestBody();
            inValue.Body.portalCompany = portalCompany;
            inValue.Body.portalUsername = portalUsername;
            inValue.Body.portalPassword = portalPassword;
            inValue.Body.xmlSettings = xmlSettings;
            inValue.Body.errorMessage = errorMessage;
            return ((Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap)(this)).ConnectDeviceAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsResponse Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap.GetMideZoSettings(Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsRequest request)
        {
            return base.Channel.GetMideZoSettings(request);
        }
        
        public int GetMideZoSettings(string portalCompany, string portalUsername, string portalPassword, string deviceID, ref string xmlSettings, ref string errorMessage)
        {
            Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsRequest inValue = new Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsRequest();
            inValue.Body = new Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsRequestBody();
            inValue.Body.portalCompany = portalCompany;
            inValue.Body.portalUsername = portalUsername;
            inValue.Body.portalPassword = portalPassword;
            inValue.Body.deviceID = deviceID;
            inValue.Body.xmlSettings = xmlSettings;
            inValue.Body.errorMessage = errorMessage;
            Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsResponse retVal = ((Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap)(this)).GetMideZoSettings(inValue);
            xmlSettings = retVal.Body.xmlSettings;
            errorMessage = retVal.Body.errorMessage;
            return retVal.Body.GetMideZoSettingsResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsResponse> Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap.GetMideZoSettingsAsync(Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsRequest request)
        {
            return base.Channel.GetMideZoSettingsAsync(request);
        }
        
        public System.Threading.Tasks.Task<Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsResponse> GetMideZoSettingsAsync(string portalCompany, string portalUsername, string portalPassword, string deviceID, string xmlSettings, string errorMessage)
        {
            Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsRequest inValue = new Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsRequest();
            inValue.Body = new Origin.iJob.ModelAndroid.DeviceService.GetMideZoSettingsRequestBody();
            inValue.Body.portalCompany = portalCompany;
            inValue.Body.portalUsername = portalUsername;
            inValue.Body.portalPassword = portalPassword;
            inValue.Body.deviceID = deviceID;
            inValue.Body.xmlSettings = xmlSettings;
            inValue.Body.errorMessage = errorMessage;
            return ((Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap)(this)).GetMideZoSettingsAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync()
        {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration, string remoteAddress = null)
        {
            if ((endpointConfiguration == EndpointConfiguration.DeviceServiceSoap))
            {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.DeviceServiceSoap12))
            {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                // Plain HTTP for an http address (a back office on this machine), HTTPS otherwise.
                System.ServiceModel.Channels.HttpTransportBindingElement httpsBindingElement = (remoteAddress != null && new System.Uri(remoteAddress).Scheme == System.Uri.UriSchemeHttp) ? new System.ServiceModel.Channels.HttpTransportBindingElement() : new System.ServiceModel.Channels.HttpsTransportBindingElement();
                httpsBindingElement.AllowCookies = true;
                httpsBindingElement.MaxBufferSize = int.MaxValue;
                httpsBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpsBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.DeviceServiceSoap))
            {
                return new System.ServiceModel.EndpointAddress("https://login.services.example/DeviceService/DeviceService.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.DeviceServiceSoap12))
            {
                return new System.ServiceModel.EndpointAddress("https://login.services.example/DeviceService/DeviceService.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration
        {
            
            DeviceServiceSoap,
            
            DeviceServiceSoap12,
        }
    }
}
