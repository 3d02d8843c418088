// Stand-in for the back office's device accounts: accounts.txt and each account's folders and settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BackOffice
{
	/// <summary>
	/// The app's ConnectDeviceReturnValue numbers that the back office answers.
	/// </summary>
	public enum ConnectDeviceReturnValue
	{
		Success = 0,
		UsernameNullOrEmpty = -2,
		PasswordNullOrEmpty = -3,
		CompanyNullOrEmpty = -4,
		UsernameDoesNotExist = -5,
		PasswordIncorrect = -6,
		CompanyDoesNotExist = -7,
		DeviceIDMismatch = -11
	}

	public class Accounts
	{
		public Accounts(string dataFolder)
		{
			DataFolder = dataFolder;
			Directory.CreateDirectory(dataFolder);
			// Each account's folders are made at start, so a tester can queue messages before the
			// device first connects.
			foreach (string[] fields in Read())
				new Account(dataFolder, fields[0], fields[1]);
		}

		public string DataFolder { get; }

		/// <summary>
		/// Checks company, user and password against accounts.txt (read anew for every request, so
		/// accounts can be added while the back office runs).
		/// </summary>
		public ConnectDeviceReturnValue Check(string company, string user, string password, out Account account)
		{
			account = null;
			if (string.IsNullOrEmpty(company))
				return ConnectDeviceReturnValue.CompanyNullOrEmpty;
			if (string.IsNullOrEmpty(user))
				return ConnectDeviceReturnValue.UsernameNullOrEmpty;
			if (string.IsNullOrEmpty(password))
				return ConnectDeviceReturnValue.PasswordNullOrEmpty;

			bool companyKnown = false;
			foreach (string[] fields in Read())
			{
				if (fields[0] != company)
					continue;
				companyKnown = true;
				if (fields[1] != user)
					continue;
				if (fields[2] != password)
					return ConnectDeviceReturnValue.PasswordIncorrect;
				account = new Account(DataFolder, company, user);
				return ConnectDeviceReturnValue.Success;
			}
			return companyKnown ? ConnectDeviceReturnValue.UsernameDoesNotExist : ConnectDeviceReturnValue.CompanyDoesNotExist;
		}

		/// <summary>
		/// The lines of accounts.txt as company, user and password (the password may hold commas).
		/// </summary>
		IEnumerable<string[]> Read()
		{
			string path = Path.Combine(DataFolder, "accounts.txt");
			if (!File.Exists(path))
				return Enumerable.Empty<string[]>();
			return File.ReadAllLines(path)
				.Where(line => line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
				.Select(line => line.Split(',', 3).Select(field => field.Trim()).ToArray())
				.Where(fields => fields.Length == 3)
				.ToList();
		}
	}

	/// <summary>
	/// One account's folder and its settings.txt.
	/// </summary>
	public class Account
	{
		readonly string _settingsPath;

		public Account(string dataFolder, string company, string user)
		{
			Folder = Path.Combine(dataFolder, company, user);
			ToDevice = Path.Combine(Folder, "to-device");
			FromDevice = Path.Combine(Folder, "from-device");
			Directory.CreateDirectory(ToDevice);
			Directory.CreateDirectory(FromDevice);

			_settingsPath = Path.Combine(Folder, "settings.txt");
			Settings = new Dictionary<string, string>
			{
				["DeviceID"] = "",
				["NextJobReference"] = "1",
				["NextActionReference"] = "1",
				["NextMessageID"] = "1",
				["DestinationGatewayUser"] = "BackOffice",
				["ConfigureAutoNumbers"] = "false",
				["NextTransactionID"] = "1"
			};
			if (File.Exists(_settingsPath))
			{
				foreach (string line in File.ReadAllLines(_settingsPath))
				{
					int equals = line.IndexOf('=');
					if (equals > 0)
						Settings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
				}
			}
			else
				Save();
		}

		public string Folder { get; }
		public string ToDevice { get; }
		public string FromDevice { get; }
		public Dictionary<string, string> Settings { get; }

		public int Number(string name)
		{
			return int.Parse(Settings[name]);
		}

		public void Save()
		{
			File.WriteAllLines(_settingsPath, Settings.Select(setting => setting.Key + "=" + setting.Value));
		}

		/// <summary>
		/// A new transaction ID for a download or an upload of this account.
		/// </summary>
		public int NewTransactionID()
		{
			int transactionID = Number("NextTransactionID");
			Settings["NextTransactionID"] = (transactionID + 1).ToString();
			Save();
			return transactionID;
		}
	}
}
