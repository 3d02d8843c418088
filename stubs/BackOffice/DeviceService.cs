// Stand-in for the back office's DeviceService: ConnectDevice, GetMideZoSettings and UploadFile.
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace BackOffice
{
	public class DeviceService
	{
		readonly Accounts _accounts;

		public DeviceService(Accounts accounts)
		{
			_accounts = accounts;
		}

		/// <summary>
		/// Registers a new device for the account and answers its settings as escaped
		/// &lt;ApplicationSettings&gt; XML.
		/// </summary>
		public void ConnectDevice(SoapRequest request)
		{
			string company = request.Text("portalCompany");
			string user = request.Text("portalUsername");
			Account account;
			ConnectDeviceReturnValue result = _accounts.Check(company, user, request.Text("portalPassword"), out account);
			string xmlSettings = "";
			if (result == ConnectDeviceReturnValue.Success)
			{
				// The device that connects last is the account's device; an earlier one is refused
				// from now on (GetMideZoSettings answers DeviceIDMismatch).
				account.Settings["DeviceID"] = Guid.NewGuid().ToString();
				account.Save();
				xmlSettings = new XElement("ApplicationSettings",
					new XElement("DeviceID", account.Settings["DeviceID"]),
					new XElement("NextJobReference", account.Number("NextJobReference")),
					new XElement("NextActionReference", account.Number("NextActionReference")),
					new XElement("NextMessageID", account.Number("NextMessageID")),
					new XElement("DestinationGatewayUser", account.Settings["DestinationGatewayUser"]),
					new XElement("ConfigureAutoNumbers", XmlConvert.ToString(bool.Parse(account.Settings["ConfigureAutoNumbers"]))))
					.ToString(SaveOptions.DisableFormatting);
			}
			request.Answer("ConnectDeviceResult", (int)result);
			request.Answer("xmlSettings", xmlSettings);
			request.Answer("errorMessage", result == ConnectDeviceReturnValue.Success ? "" : result.ToString());
			request.Log = company + "/" + user + " -> " + (int)result + " " + result +
				(account != null ? " device " + account.Settings["DeviceID"] : "");
		}

		/// <summary>
		/// Checks the account and that the device is the one that connected last.
		/// </summary>
		public void GetMideZoSettings(SoapRequest request)
		{
			string company = request.Text("portalCompany");
			string user = request.Text("portalUsername");
			string deviceID = request.Text("deviceID");
			Account account;
			ConnectDeviceReturnValue result = _accounts.Check(company, user, request.Text("portalPassword"), out account);
			Guid device;
			if (result == ConnectDeviceReturnValue.Success &&
				!(Guid.TryParse(deviceID, out device) && account.Settings["DeviceID"] == device.ToString()))
				result = ConnectDeviceReturnValue.DeviceIDMismatch;
			request.Answer("GetMideZoSettingsResult", (int)result);
			request.Answer("xmlSettings", "");
			request.Answer("errorMessage", result == ConnectDeviceReturnValue.Success ? "" : result.ToString());
			request.Log = company + "/" + user + " device " + deviceID + " -> " + (int)result + " " + result;
		}

		/// <summary>
		/// Stores the file under uploads/ and answers the key it is stored under.
		/// </summary>
		public void UploadFile(SoapRequest request)
		{
			string extension = (request.Text("extension") ?? "").TrimStart('.');
			byte[] data = request.Bytes("data") ?? new byte[0];
			string key = Guid.NewGuid().ToString("N");
			string folder = Path.Combine(_accounts.DataFolder, "uploads");
			Directory.CreateDirectory(folder);
			File.WriteAllBytes(Path.Combine(folder, extension.Length > 0 ? key + "." + extension : key), data);
			request.Answer("UploadFileResult", key);
			request.Log = "\"" + request.Text("description") + "\" " + data.Length + " bytes -> " + key;
		}
	}
}
