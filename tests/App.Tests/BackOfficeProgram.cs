using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace App.Tests
{
	// The back office program of stubs/BackOffice, started on a free loopback port with a fresh data
	// folder that holds one account; killed and its folder removed at the end.
	internal sealed class BackOfficeProgram : IDisposable
	{
		public const string Company = "ACME";
		public const string User = "alice";
		public const string Password = "s3cret";

		private readonly Process _process;
		private readonly List<string> _output = new List<string>();
		private int _queued;

		public BackOfficeProgram()
		{
			string program = ProgramPath();
			DataFolder = Path.Combine(Path.GetTempPath(), "back-office-tests-" + Path.GetRandomFileName());
			Directory.CreateDirectory(DataFolder);
			File.WriteAllText(Path.Combine(DataFolder, "accounts.txt"), "# company,user,password\n" + Company + "," + User + "," + Password + "\n");

			// A port found free may be taken before the program listens on it: then try another.
			for (int attempt = 0; attempt < 3 && _process == null; attempt++)
			{
				int port = FreePort();
				Process process = new Process
				{
					StartInfo = new ProcessStartInfo(DotNet())
					{
						ArgumentList = { program, port.ToString(), DataFolder },
						RedirectStandardOutput = true,
						RedirectStandardError = true,
						UseShellExecute = false
					}
				};
				ManualResetEventSlim listening = new ManualResetEventSlim();
				process.OutputDataReceived += (sender, e) =>
				{
					if (e.Data == null)
						return;
					lock (_output)
						_output.Add(e.Data);
					if (e.Data.StartsWith("Listening on http://127.0.0.1:" + port + "/"))
						listening.Set();
				};
				process.ErrorDataReceived += (sender, e) =>
				{
					if (e.Data != null)
						lock (_output)
							_output.Add(e.Data);
				};
				process.Start();
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
				Stopwatch waited = Stopwatch.StartNew();
				while (!listening.Wait(100) && !process.HasExited && waited.Elapsed < TimeSpan.FromSeconds(30))
				{
				}
				if (listening.IsSet)
				{
					_process = process;
					Url = "http://127.0.0.1:" + port + "/";
				}
				else
					Stop(process);
			}
			if (_process == null)
			{
				Directory.Delete(DataFolder, true);
				Assert.Fail("The back office did not start:\n" + Output());
			}
		}

		private string DataFolder { get; }

		private string Url { get; }

		public string DeviceServiceURL => Url + "DeviceService/DeviceService.asmx";

		public string GatewayURL => Url + "GatewayWebService/GatewayWebService.asmx";

		private string AccountFolder => Path.Combine(DataFolder, Company, User);

		public string ToDevice => Path.Combine(AccountFolder, "to-device");

		// What the program printed so far: the Listening line, then one line per request.
		public string[] Lines()
		{
			lock (_output)
				return _output.ToArray();
		}

		public string Output()
		{
			return string.Join("\n", Lines());
		}

		// Whether the program prints, within a few seconds, at least count lines that match (it
		// prints a request's line after answering it).
		public bool Printed(Func<string, bool> line, int count = 1)
		{
			return PhoneFolder.Poll(() => Lines().Count(line) >= count, 10);
		}

		// Leaves messages for the device in the account's to-device folder, one file a message,
		// after those before.
		public void Queue(params string[] messages)
		{
			Directory.CreateDirectory(ToDevice);
			foreach (string message in messages)
				File.WriteAllText(Path.Combine(ToDevice, (++_queued).ToString("D2") + ".msg"), message);
		}

		// The texts of the messages the back office received from the device, oldest first; a file
		// that the program is still writing is left out.
		public string[] FromDeviceTexts()
		{
			string folder = Path.Combine(AccountFolder, "from-device");
			List<string> texts = new List<string>();
			foreach (string path in Directory.GetFiles(folder, "*.msg").OrderBy(path => path, StringComparer.Ordinal))
			{
				try
				{
					texts.Add(File.ReadAllText(path));
				}
				catch (IOException)
				{
				}
			}
			return texts.ToArray();
		}

		// A value of the account's settings.txt.
		public string Setting(string name)
		{
			return File.ReadAllLines(Path.Combine(AccountFolder, "settings.txt"))
				.Where(line => line.StartsWith(name + "=")).Select(line => line.Substring(name.Length + 1)).Single();
		}

		public void SetSetting(string name, string value)
		{
			string path = Path.Combine(AccountFolder, "settings.txt");
			File.WriteAllLines(path, File.ReadAllLines(path).Select(line => line.StartsWith(name + "=") ? name + "=" + value : line));
		}

		public void Dispose()
		{
			if (_process != null)
				Stop(_process);
			Directory.Delete(DataFolder, true);
		}

		private static void Stop(Process process)
		{
			if (!process.HasExited)
				process.Kill(true);
			process.WaitForExit();
			process.Dispose();
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private static string DotNet()
		{
			return Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet";
		}

		// The back office's build output beside this test's (same configuration and framework), built
		// first when missing.
		private static string ProgramPath()
		{
			DirectoryInfo output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			DirectoryInfo root = output;
			while (root != null && !File.Exists(Path.Combine(root.FullName, "App.sln")))
				root = root.Parent;
			Assert.True(root != null, "App.sln not found above " + output.FullName);
			string project = Path.Combine(root.FullName, "stubs", "BackOffice");
			string program = Path.Combine(project, "bin", output.Parent.Name, output.Name, "BackOffice.dll");
			if (!File.Exists(program))
			{
				using (Process build = Process.Start(new ProcessStartInfo(DotNet())
				{
					ArgumentList = { "build", Path.Combine(project, "BackOffice.csproj"), "-c", output.Parent.Name },
					UseShellExecute = false
				}))
				{
					build.WaitForExit();
				}
			}
			Assert.True(File.Exists(program), program + " not found");
			return program;
		}
	}
}
