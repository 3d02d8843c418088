namespace Origin.iSite.Portal.GatewayWebService
{
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://services.example/webservices/", ConfigurationName="Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoap")]
    public interface GatewayWebServiceSoap
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/webservices/GetData", ReplyAction="*")]
        Origin.iSite.Portal.GatewayWebService.GetDataResponse GetData(Origin.iSite.Portal.GatewayWebService.GetDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/webservices/SendData2", ReplyAction="*")]
        Origin.iSite.Portal.GatewayWebService.SendData2Response SendData2(Origin.iSite.Portal.GatewayWebService.SendData2Request request);
    }
    
    [System.Xml.Serialization.XmlSchemaProviderAttribute(null, IsAny=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    public class ArrayOfXElement : object, System.Xml.Serialization.IXmlSerializable
    {
        
        private System.Collections.Generic.List<System.Xml.Linq.XElement> nodesList = new System.Collections.Generic.List<System.Xml.Linq.XElement>();
        
        public ArrayOfXElement()
        {
        }
        
        public virtual System.Collections.Generic.List<System.Xml.Linq.XElement> Nodes
        {
            get
            {
                return this.nodesList;
            }
        }
        
        public virtual System.Xml.Schema.XmlSchema GetSchema()
        {
            throw new System.NotImplementedException();
        }
        
        public virtual void WriteXml(System.Xml.XmlWriter writer)
        {
            System.Collections.Generic.IEnumerator<System.Xml.Linq.XElement> e = nodesList.GetEnumerator();
            for (
            ; e.MoveNext(); 
            )
            {
                ((System.Xml.Serialization.IXmlSerializable)(e.Current)).WriteXml(writer);
            }
        }
        
        public virtual void ReadXml(System.Xml.XmlReader reader)
        {
            for (
            ; (reader.NodeType != System.Xml.XmlNodeType.EndElement); 
            )
            {
                if ((reader.NodeType == System.Xml.XmlNodeType.Element))
                {
                    System.Xml.Linq.XElement elem = new System.Xml.Linq.XElement("default");
                    ((System.Xml.Serialization.IXmlSerializable)(elem)).ReadXml(reader);
                    Nodes.Add(elem);
                }
                else
                {
                    reader.Skip();
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetDataRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetData", Namespace="http://services.example/webservices/", Order=0)]
        public Origin.iSite.Portal.GatewayWebService.GetDataRequestBody Body;
        
        public GetDataRequest()
        {
        }
        
        public GetDataRequest(Origin.iSite.Portal.GatewayWebService.GetDataRequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://services.example/webservices/")]
    public class GetDataRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string user;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string company;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int recordNo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public int transID;
        
        public GetDataRequestBody()
        {
        }
        
        public GetDataRequestBody(string user, string password, string company, int recordNo, int transID)
        {
            this.user = user;
            this.password = password;
            this.company = company;
            this.recordNo = recordNo;
            this.transID = transID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetDataResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDataResponse", Namespace="http://services.example/webservices/", Order=0)]
        public Origin.iSite.Portal.GatewayWebService.GetDataResponseBody Body;
        
        public GetDataResponse()
        {
        }
        
        public GetDataResponse(Origin.iSite.Portal.GatewayWebService.GetDataResponseBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://services.example/webservices/")]
    public class GetDataResponseBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Origin.iSite.Portal.GatewayWebService.ArrayOfXElement GetDataResult;
        
        public GetDataResponseBody()
        {
        }
        
        public GetDataResponseBody(Origin.iSite.Portal.GatewayWebService.ArrayOfXElement GetDataResult)
        {
            this.GetDataResult = GetDataResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SendData2Request
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendData2", Namespace="http://services.example/webservices/", Order=0)]
        public Origin.iSite.Portal.GatewayWebService.SendData2RequestBody Body;
        
        public SendData2Request()
        {
        }
        
        public SendData2Request(Origin.iSite.Portal.GatewayWebService.SendData2RequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://services.example/webservices/")]
    public class SendData2RequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string user;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string company;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int recordNo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public int transID;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public int messageID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string destination;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public byte[] messageData;
        
        public SendData2RequestBody()
        {
        }
        
        public SendData2RequestBody(string user, string password, string company, int recordNo, int transID, int messageID, string destination, byte[] messageData)
        {
            this.user = user;
            this.password = password;
            this.company = company;
            this.recordNo = recordNo;
            this.transID = transID;
            this.messageID = messageID;
            this.destination = destination;
            this.messageData = messageData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SendData2Response
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendData2Response", Namespace="http://services.example/webservices/", Order=0)]
        public Origin.iSite.Portal.GatewayWebService.SendData2ResponseBody Body;
        
        public SendData2Response()
        {
        }
        
        public SendData2Response(Origin.iSite.Portal.GatewayWebService.SendData2ResponseBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://services.example/webservices/")]
    public class SendData2ResponseBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int SendData2Result;
        
        public SendData2ResponseBody()
        {
        }
        
        public SendData2ResponseBody(int SendData2Result)
        {
            this.SendData2Result = SendData2Result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    public class GatewayWebServiceSoapClient : System.ServiceModel.ClientBase<Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoap>, Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoap
    {
        
        public GatewayWebServiceSoapClient(GatewayWebServiceSoapClient.EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(GatewayWebServiceSoapClient.GetBindingForEndpoint(endpointConfiguration, remoteAddress), new System.ServiceModel.EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Origin.iSite.Portal.GatewayWebService.GetDataResponse Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoap.GetData(Origin.iSite.Portal.GatewayWebService.GetDataRequest request)
        {
            return base.Channel.GetData(request);
        }
        
        public Origin.iSite.Portal.GatewayWebService.ArrayOfXElement GetData(string user, string password, string company, int recordNo, int transID)
        {
            Origin.iSite.Portal.GatewayWebService.GetDataRequest inValue = new Origin.iSite.Portal.GatewayWebService.GetDataRequest();
            inValue.Body = new Origin.iSite.Portal.GatewayWebService.GetDataRequestBody();
            inValue.Body.user = user;
            inValue.Body.password = password;
            inValue.Body.company = company;
            inValue.Body.recordNo = recordNo;
            inValue.Body.transID = transID;
            Origin.iSite.Portal.GatewayWebService.GetDataResponse retVal = ((Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoap)(this)).GetData(inValue);
            return retVal.Body.GetDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Origin.iSite.Portal.GatewayWebService.SendData2Response Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoap.SendData2(Origin.iSite.Portal.GatewayWebService.SendData2Request request)
        {
            return base.Channel.SendData2(request);
        }
        
        public int SendData2(string user, string password, string company, int recordNo, int transID, int messageID, string destination, byte[] messageData)
        {
            Origin.iSite.Portal.GatewayWebService.SendData2Request inValue = new Origin.iSite.Portal.GatewayWebService.SendData2Request();
            inValue.Body = new Origin.iSite.Portal.GatewayWebService.SendData2RequestBody();
            inValue.Body.user = user;
            inValue.Body.password = password;
            inValue.Body.company = company;
            inValue.Body.recordNo = recordNo;
            inValue.Body.transID = transID;
            inValue.Body.messageID = messageID;
            inValue.Body.destination = destination;
            inValue.Body.messageData = messageData;
            Origin.iSite.Portal.GatewayWebService.SendData2Response retVal = ((Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoap)(this)).SendData2(inValue);
            return retVal.Body.SendData2Result;
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration, string remoteAddress)
        {
            // Plain HTTP for an http address (a back office on this machine), HTTPS otherwise.
            bool plainHttp = (new System.Uri(remoteAddress).Scheme == System.Uri.UriSchemeHttp);
            if ((endpointConfiguration == EndpointConfiguration.GatewayWebServiceSoap))
            {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = plainHttp ? System.ServiceModel.BasicHttpSecurityMode.None : System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.GatewayWebServiceSoap12))
            {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = plainHttp ? new System.ServiceModel.Channels.HttpTransportBindingElement() : new System.ServiceModel.Channels.HttpsTransportBindingElement();
                httpBindingElement.AllowCookies = true;
                httpBindingElement.MaxBufferSize = int.MaxValue;
                httpBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration
        {
            
            GatewayWebServiceSoap,
            
            GatewayWebServiceSoap12,
        }
    }
}
