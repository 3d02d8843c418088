/*
 * Calls the gateway SOAP web service for the portal. Before any call, SetGatewayIPAddress must
 * supply the endpoint address. GetData turns the reply into a DataSet and checks that the
 * OutgoingTransfers table holds exactly one row. It then copies that row into a GetDataResponse.
 * SendData passes the message straight to the service's SendData2 operation. Errors go to the
 * static ErrorMessage helper, and GetLastError reads back from it.
 */
using System;
using Android.Database.Sqlite;
using Android.Net;

namespace Origin.iSite.Portal {
    public class GatewayAccess : IGatewayAccess {

        private string _gatewayIPAddress;
        private int _gatewayTimeout;

        public GatewayAccess() {
        }

        public bool Initialise(Object objInitArgs) {
            try {

                return true;
            } catch (Exception ev) {
                return Failure("Initialise", ev);
            }
        }

        public void SetGatewayIPAddress(String newValue) {
            _gatewayIPAddress = newValue;
        }

        public void SetGatewayTimeout(int newValue) {
            _gatewayTimeout = newValue;
        }

        #region GatewayLayer Interface Implementation

        public GetDataResponse GetData(String user, String password, String company, int recordNo, int transID) {

            // A new client is built on each call with the SOAP 1.2 endpoint configuration, using
            // whatever address was last set. A null address here means there is nowhere to
            // connect.
            Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoapClient client = new Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoapClient(
                Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoapClient.EndpointConfiguration.GatewayWebServiceSoap12, _gatewayIPAddress);

            var dataSetApi = client.GetData(user, password, company, recordNo, transID).ToDataSet();

            if (dataSetApi == null) {
                throw new Exception("GetData(): Response was NULL");
            }

            if (dataSetApi.Tables.Count == 0) {
                throw new Exception("GetData(): Response has no tables");
            }

            // A reply with zero rows or with two rows is rejected. The row count goes into the
            // message, for example "(2)".
            if (dataSetApi.Tables["OutgoingTransfers"].Rows.Count != 1) {
                throw new Exception("GetData(): Incorrect Number of records received from the server (" + dataSetApi.Tables["OutgoingTransfers"].Rows.Count.ToString() + ")");
            }

            GetDataResponse response = new GetDataResponse();
            // These casts unbox straight to int, so the column values must already be Int32. A
            // long or decimal value would throw InvalidCastException.
            response.RecordNo = (int)dataSetApi.Tables["OutgoingTransfers"].Rows[0]["RecordNo"];
            response.TransactionID = (int)dataSetApi.Tables["OutgoingTransfers"].Rows[0]["TransactionID"];
            // A null MessageID means the record carries no message. MessageID, Source and
            // MessageData then keep their GetDataResponse defaults, and RecordNo and TransactionID
            // are still filled in.
            if (dataSetApi.Tables["OutgoingTransfers"].Rows[0]["MessageID"] != DBNull.Value) {
                response.MessageID = (int)dataSetApi.Tables["OutgoingTransfers"].Rows[0]["MessageID"];
                response.Source = dataSetApi.Tables["OutgoingTransfers"].Rows[0]["Source"].ToString();
                response.MessageData = (byte[])dataSetApi.Tables["OutgoingTransfers"].Rows[0]["MessageData"];
            }
            return response;
        }

        public int SendData(String user, String password, String company, int recordNo, int transID, int messageID, String destination, byte[] messageData) {

            Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoapClient client = new Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoapClient(
                Origin.iSite.Portal.GatewayWebService.GatewayWebServiceSoapClient.EndpointConfiguration.GatewayWebServiceSoap12, _gatewayIPAddress);

            // The integer result from the service is returned without any check or change.
            return client.SendData2(user, password, company, recordNo, transID, messageID, destination, messageData);
        }

        #endregion

        #region Error Account functions

        /// <summary>
        /// Both overloads pass the function name and the message or exception on to ErrorMessage.
        /// The caller can then return its result directly, as Initialise does.
        /// </summary>
        bool Failure(string funcName, String message) {
            return ErrorMessage.Failure(funcName, message);
        }

        bool Failure(string funcName, Exception ev) {
            return ErrorMessage.Failure(funcName, ev);
        }

        public String GetLastError() {
            return ErrorMessage.GetLastError();
        }

        #endregion
    }
}
