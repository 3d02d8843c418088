// Stand-in for the phone: loads the app, starts its launcher activity, prints the screen as text
// after each step and turns one command a line from standard input into what a finger or the GPS
// would give the app.
//
// Usage: Device --data <folder> [--deny-permissions]
//   --data              the phone's storage for the app (databases, files, photos)
//   --deny-permissions  the user refuses the app's runtime permissions
// Commands:
//   show                          print the screen again
//   tap <view>                    tap a view: its id name, its text or its image's name;
//                                 a/b is a view b inside a view a
//   type <view> <text>            type the text into a field, in place of what it held
//   pick <list> <row>             tap a row (from 0) of a list or grid
//   tick <view> on|off            tick or clear a box
//   back                          the back key
//   button <text>                 press the button of the top dialog that shows the text
//   picker <dd/MM/yyyy>|<HH:mm>   turn the top date or time picker to the day or time
//   draw <view> <x,y> <x,y> ...   draw through the points, in the view's coordinates
//   gps <latitude> <longitude> <accuracy in metres>
//   camera <image file>           the open camera app takes the picture (a JPEG file)
//   scan <image file>             hold the picture (a barcode) before the camera for a second
//   pref <key> <value>            edit a preference of the settings screen
//   wait <milliseconds>           let the app work for a while
//   quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Device
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length)
					data = args[++i];
				else if (args[i] == "--deny-permissions")
					Phone.PermissionsGranted = false;
				else
				{
					Console.Error.WriteLine("Usage: Device --data <folder> [--deny-permissions]");
					return 2;
				}
			}
			if (data == null)
			{
				Console.Error.WriteLine("Usage: Device --data <folder> [--deny-permissions]");
				return 2;
			}

			// The app reads and writes dates as en-GB (dd/MM/yyyy).
			CultureInfo enGb = CultureInfo.GetCultureInfo("en-GB");
			CultureInfo.DefaultThreadCurrentCulture = enGb;
			CultureInfo.DefaultThreadCurrentUICulture = enGb;
			CultureInfo.CurrentCulture = enGb;
			CultureInfo.CurrentUICulture = enGb;
			Context.DataDirectory = Path.GetFullPath(data);
			Directory.CreateDirectory(Context.DataDirectory);
			// The app's isolated store (its log) lies in its own data, as on Android: .NET takes the
			// store's root from XDG_DATA_HOME when the app first opens it.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Context.DataDirectory, "files"));

			Phone.StartLauncher(Assembly.Load("App"));
			// The launcher's screen as it opens (the app's splash), then where the app goes from it.
			Console.Write(Phone.Describe());
			Settle(2000);
			Console.Write(Phone.Describe());

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				Console.WriteLine("> " + line);
				if (line == "quit")
					break;
				try
				{
					Run(line);
				}
				catch (Exception ex)
				{
					Console.WriteLine("! " + ex.Message);
				}
				Console.Write(Phone.Describe());
				Phone.TakeToasts();
				Phone.TakeCrashes();
			}
			// The app's message service runs on a thread of its own until the phone is switched off.
			Environment.Exit(0);
			return 0;
		}

		private static void Run(string line)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string rest(int from) => string.Join(" ", words.Skip(from));
			switch (words[0])
			{
				case "show":
					return;
				case "tap":
					Phone.Tap(View(rest(1)));
					break;
				case "type":
					Phone.Type((TextView)View(words[1]), rest(2));
					break;
				case "pick":
					Phone.PickRow((AdapterView)View(words[1]), int.Parse(words[2]));
					break;
				case "tick":
					Phone.Tick((CompoundButton)View(words[1]), words[2] == "on");
					break;
				case "back":
					Phone.Back();
					break;
				case "button":
					Phone.PressDialogButton(rest(1));
					break;
				case "picker":
					Phone.TurnPicker(DateTime.ParseExact(words[1], words[1].Contains(':') ? "HH:mm" : "dd/MM/yyyy", CultureInfo.InvariantCulture));
					break;
				case "draw":
					Phone.Draw(View(words[1]), words.Skip(2).Select(p => p.Split(',')).Select(p => (float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture))).ToList());
					break;
				case "gps":
					Phone.GiveGpsFix(double.Parse(words[1], CultureInfo.InvariantCulture), double.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
					break;
				case "scan":
					Phone.ShowToCamera(Path.GetFullPath(rest(1)));
					break;
				case "camera":
					Phone.TakePicture(Path.GetFullPath(rest(1)));
					break;
				case "pref":
					Phone.SetPreference(words[1], rest(2));
					break;
				case "wait":
					System.Threading.Thread.Sleep(int.Parse(words[1]));
					break;
				default:
					throw new InvalidOperationException("Unknown command " + words[0]);
			}
			Settle(500);
		}

		private static View View(string name)
		{
			View view = Phone.FindView(name);
			if (view == null)
				throw new InvalidOperationException("No view \"" + name + "\" on the screen");
			return view;
		}

		/// <summary>
		/// Lets the app finish what the step started: the UI thread and queued work go quiet, and
		/// a screen that is still loading gets the time it needs.
		/// </summary>
		private static void Settle(int millis)
		{
			Phone.WaitIdle();
			System.Threading.Thread.Sleep(millis);
			Phone.WaitIdle();
		}
	}
}
