using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The app keeps one phone's state in statics (data folder, last errors, the UI thread): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
	// The app reads and writes dates as en-GB (dd/MM/yyyy); the tests run under it as the device does,
	// with the app's isolated store apart.
	internal static class Culture
	{
		[ModuleInitializer]
		internal static void SetEnGb()
		{
			CultureInfo enGb = CultureInfo.GetCultureInfo("en-GB");
			CultureInfo.DefaultThreadCurrentCulture = enGb;
			CultureInfo.DefaultThreadCurrentUICulture = enGb;
			CultureInfo.CurrentCulture = enGb;
			CultureInfo.CurrentUICulture = enGb;
			// The app's isolated store (its log) lies in the test run's own folder, not the user's,
			// as the device program keeps it in the phone's data.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AppContext.BaseDirectory, "files"));
		}
	}
}
