/*
 * Declares the gateway contract: untyped initialisation, address and timeout setters, sending or
 * fetching data by credentials, company, record and transaction numbers, plus a last-error string.
 */
namespace Origin.iSite.Portal
{
	/// <summary>
	/// Interface for accessing gateway functionality 
	/// </summary>
	public interface IGatewayAccess
	{
		bool Initialise(object objInitArgs);
		void SetGatewayIPAddress(string newValue);
		void SetGatewayTimeout(int newValue);
		int SendData(string user, string password, string company, int recordNo, int transID, int messageID, string destination, byte[] messageData);
		GetDataResponse GetData(string user, string password, string company, int recordNo, int transID);
		string GetLastError();
	}
}
