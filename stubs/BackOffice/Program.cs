// Stand-in for the back office: the DeviceService and gateway SOAP 1.2 services that the app connects to.
//
// Usage: BackOffice <port> <data folder> [<record size in bytes>]
//   Listens on http://127.0.0.1:<port>/ only and answers any path, by the operation named in the SOAP
//   body, so the app's two addresses can be
//     http://127.0.0.1:<port>/DeviceService/DeviceService.asmx          (STSettings DeviceWSURL)
//     http://127.0.0.1:<port>/GatewayWebService/GatewayWebService.asmx  (PTSettings IPAddress)
//   The record size (default 100000, the app's PTSettings RecordSizeLimit) is the largest piece of a
//   message that one GetData answer carries.
//   Prints one line per request: operation, account, result.
//
// Data folder:
//   <data>/accounts.txt                        one account a line: company,user,password
//                                              (blank lines and lines starting with # are skipped)
//   <data>/uploads/<key>.<extension>           files received by UploadFile
//   <data>/<company>/<user>/settings.txt       Name=value lines: what ConnectDevice answers (DeviceID,
//                                              NextJobReference, NextActionReference, NextMessageID,
//                                              DestinationGatewayUser, ConfigureAutoNumbers) and
//                                              NextTransactionID; written with defaults when missing
//   <data>/<company>/<user>/to-device/         messages waiting for the device, one file a message,
//                                              served in file name order, removed when the device commits
//   <data>/<company>/<user>/from-device/       messages received from the device,
//                                              <transaction ID>-<message ID>.msg, written on the commit
//   <data>/<company>/<user>/get-transaction.txt  the open download: its transaction ID, then its files
//   <data>/<company>/<user>/send-<transaction ID>/  pieces of an upload that is not committed yet
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace BackOffice
{
	public static class Program
	{
		static readonly XNamespace Soap12 = "http://www.w3.org/2003/05/soap-envelope";

		public static int Main(string[] args)
		{
			int port = 0;
			int recordSize = 100000;
			if (args.Length < 2 || args.Length > 3 || !int.TryParse(args[0], out port) ||
				(args.Length == 3 && (!int.TryParse(args[2], out recordSize) || recordSize < 1)))
			{
				Console.Error.WriteLine("Usage: BackOffice <port> <data folder> [<record size in bytes, default 100000>]");
				return 1;
			}

			Accounts accounts = new Accounts(Path.GetFullPath(args[1]));
			DeviceService deviceService = new DeviceService(accounts);
			Gateway gateway = new Gateway(accounts, recordSize);

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("Listening on http://127.0.0.1:" + port + "/ with data folder " + accounts.DataFolder);

			// One request at a time, so the files of an account are never changed by two requests at once.
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				Answer(context, deviceService, gateway);
			}
		}

		/// <summary>
		/// Reads one SOAP request, runs its operation and writes the answer (or a SOAP fault).
		/// </summary>
		static void Answer(HttpListenerContext context, DeviceService deviceService, Gateway gateway)
		{
			string operationName = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
			try
			{
				XElement operation = XElement.Load(context.Request.InputStream).Element(Soap12 + "Body").Elements().First();
				operationName = operation.Name.LocalName;
				SoapRequest request = new SoapRequest(operation);
				switch (operationName)
				{
					case "ConnectDevice": deviceService.ConnectDevice(request); break;
					case "GetMideZoSettings": deviceService.GetMideZoSettings(request); break;
					case "UploadFile": deviceService.UploadFile(request); break;
					case "GetData": gateway.GetData(request); break;
					case "SendData2": gateway.SendData2(request); break;
					default: throw new InvalidOperationException("Unknown operation " + operation.Name);
				}
				// The answer's wrapper is in the namespace of the request's wrapper.
				Write(context, 200, new XElement(operation.Name.Namespace + (operationName + "Response"), request.Results));
				Console.WriteLine(operationName + " " + request.Log);
			}
			catch (Exception e)
			{
				Write(context, 500, new XElement(Soap12 + "Fault",
					new XElement(Soap12 + "Code", new XElement(Soap12 + "Value", "soap:Receiver")),
					new XElement(Soap12 + "Reason", new XElement(Soap12 + "Text", new XAttribute(XNamespace.Xml + "lang", "en"), e.Message))));
				Console.WriteLine(operationName + " fault: " + e.Message);
			}
		}

		static void Write(HttpListenerContext context, int status, XElement body)
		{
			XElement envelope = new XElement(Soap12 + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap12.NamespaceName),
				new XElement(Soap12 + "Body", body));
			byte[] bytes = new UTF8Encoding(false).GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/soap+xml; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
