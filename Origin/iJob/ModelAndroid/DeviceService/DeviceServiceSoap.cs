namespace Origin.iJob.ModelAndroid.DeviceService {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://telvelin.co.uk/webservices/", ConfigurationName="Origin.iJob.ModelAndroid.DeviceService.DeviceServiceSoap")]
    public interface DeviceServiceSoap {
        
        // CODEGEN: Generating message contract since the wrapper name (UploadFileRequest) of message UploadFileRequest does not match the default value (UploadFile)
        [System.ServiceModel.OperationContractAttribute(Action="http://telvelin.co.uk/webservices/UploadFile", ReplyAction="*")]
        UploadFileResponse UploadFile(UploadFileRequest request);

        // CODEGEN: Generating message contract since the wrapper name (UploadFileRequest) of message UploadFileRequest does not match the default value (UploadFile)
        [System.ServiceModel.OperationContractAttribute(Action="http://telvelin.co.uk/webservices/UploadFile", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadFileResponse> UploadFileAsync(UploadFileRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ConnectDeviceRequest) of message ConnectDeviceRequest does not match the default value (ConnectDevice)
        [System.ServiceModel.OperationContractAttribute(Action="http://telvelin.co.uk/webservices/ConnectDevice", ReplyAction="*")]
        ConnectDeviceResponse ConnectDevice(ConnectDeviceRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ConnectDeviceRequest) of message ConnectDeviceRequest does not match the default value (ConnectDevice)
        [System.ServiceModel.OperationContractAttribute(Action="http://telvelin.co.uk/webservices/ConnectDevice", ReplyAction="*")]
        System.Threading.Tasks.Task<ConnectDeviceResponse> ConnectDeviceAsync(ConnectDeviceRequest request);

        // CODEGEN: Generating message contract since the wrapper name (GetMideZoSettingsRequest) of message GetMideZoSettingsRequest does not match the default value (GetMideZoSettings)
        [System.ServiceModel.OperationContractAttribute(Action="http://telvelin.co.uk/webservices/GetMideZoSettings", ReplyAction="*")]
        GetMideZoSettingsResponse GetMideZoSettings(GetMideZoSettingsRequest request);

        // CODEGEN: Generating message contract since the wrapper name (GetMideZoSettingsRequest) of message GetMideZoSettingsRequest does not match the default value (GetMideZoSettings)
        [System.ServiceModel.OperationContractAttribute(Action="http://telvelin.co.uk/webservices/GetMideZoSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<GetMideZoSettingsResponse> GetMideZoSettingsAsync(GetMideZoSettingsRequest request);
    }
}
